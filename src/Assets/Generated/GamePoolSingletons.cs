// What Entitas' code generator (0.35) would write for the Game pool: the pool members of the
// [SingleEntity] components that the game calls.
using System;
using BrataRen.Farmest;

namespace Entitas
{
    public partial class Pool
    {
        /// <summary>
        /// Looks the group up on every read and takes its single entity; hasGrid treats a null
        /// result as meaning the pool has no grid entity.
        /// </summary>
        public Entity gridEntity { get { return GetGroup(GameMatcher.Grid).GetSingleEntity(); } }
        /// <summary>
        /// Dereferences gridEntity directly, so reading grid when no grid entity exists throws
        /// NullReferenceException; check hasGrid first.
        /// </summary>
        public GridComponent grid { get { return gridEntity.grid; } }
        public bool hasGrid { get { return gridEntity != null; } }

        /// <summary>
        /// Same single-entity lookup as gridEntity, here for HarvestAccelerate.
        /// </summary>
        public Entity harvestAccelerateEntity { get { return GetGroup(GameMatcher.HarvestAccelerate).GetSingleEntity(); } }
        public HarvestAccelerateComponent harvestAccelerate { get { return harvestAccelerateEntity.harvestAccelerate; } }
        public bool hasHarvestAccelerate { get { return harvestAccelerateEntity != null; } }

        /// <summary>
        /// Creates a fresh entity holding only HarvestAccelerate with the given timer, and refuses
        /// if a holder exists, so this path never makes a second one.
        /// </summary>
        public Entity SetHarvestAccelerate(float newTimer)
        {
            if (hasHarvestAccelerate)
            {
                throw new InvalidOperationException("Could not set harvestAccelerate: the pool already has an entity with HarvestAccelerateComponent. Use pool.ReplaceHarvestAccelerate().");
            }
            var entity = CreateEntity();
            entity.AddHarvestAccelerate(newTimer);
            return entity;
        }

        /// <summary>
        /// Upsert: creates the holder through SetHarvestAccelerate when there is none, otherwise
        /// replaces the component in place; for example ReplaceHarvestAccelerate(10) makes an
        /// entity, then ReplaceHarvestAccelerate(4) sets that same entity to 4.
        /// </summary>
        public Entity ReplaceHarvestAccelerate(float newTimer)
        {
            var entity = harvestAccelerateEntity;
            if (entity == null)
            {
                entity = SetHarvestAccelerate(newTimer);
            }
            else
            {
                entity.ReplaceHarvestAccelerate(newTimer);
            }
            return entity;
        }

        /// <summary>
        /// Destroys the whole holder entity rather than removing only the component, so any other
        /// components on it go too.
        /// </summary>
        public void RemoveHarvestAccelerate()
        {
            DestroyEntity(harvestAccelerateEntity);
        }

        public Entity inputStatusEntity { get { return GetGroup(GameMatcher.InputStatus).GetSingleEntity(); } }
        /// <summary>
        /// Throws like grid when no InputStatus holder exists; check hasInputStatus first.
        /// </summary>
        public InputStatusComponent inputStatus { get { return inputStatusEntity.inputStatus; } }
        public bool hasInputStatus { get { return inputStatusEntity != null; } }

        /// <summary>
        /// Throws if a holder already exists, so code that may run twice should call
        /// ReplaceInputStatus instead.
        /// </summary>
        public Entity SetInputStatus(string newStatus)
        {
            if (hasInputStatus)
            {
                throw new InvalidOperationException("Could not set inputStatus: the pool already has an entity with InputStatusComponent. Use pool.ReplaceInputStatus().");
            }
            var entity = CreateEntity();
            entity.AddInputStatus(newStatus);
            return entity;
        }

        /// <summary>
        /// Same create-or-replace shape as ReplaceHarvestAccelerate, for the status string.
        /// </summary>
        public Entity ReplaceInputStatus(string newStatus)
        {
            var entity = inputStatusEntity;
            if (entity == null)
            {
                entity = SetInputStatus(newStatus);
            }
            else
            {
                entity.ReplaceInputStatus(newStatus);
            }
            return entity;
        }

        public Entity seedBoostEntity { get { return GetGroup(GameMatcher.SeedBoost).GetSingleEntity(); } }
        /// <summary>
        /// Throws when no SeedBoost holder exists.
        /// </summary>
        public SeedBoostComponent seedBoost { get { return seedBoostEntity.seedBoost; } }
        public bool hasSeedBoost { get { return seedBoostEntity != null; } }

        public Entity SetSeedBoost(float newTimer)
        {
            if (hasSeedBoost)
            {
                throw new InvalidOperationException("Could not set seedBoost: the pool already has an entity with SeedBoostComponent. Use pool.ReplaceSeedBoost().");
            }
            var entity = CreateEntity();
            entity.AddSeedBoost(newTimer);
            return entity;
        }

        public Entity ReplaceSeedBoost(float newTimer)
        {
            var entity = seedBoostEntity;
            if (entity == null)
            {
                entity = SetSeedBoost(newTimer);
            }
            else
            {
                entity.ReplaceSeedBoost(newTimer);
            }
            return entity;
        }

        /// <summary>
        /// Like RemoveHarvestAccelerate, this destroys the entire holder entity.
        /// </summary>
        public void RemoveSeedBoost()
        {
            DestroyEntity(seedBoostEntity);
        }

        public Entity tickEntity { get { return GetGroup(GameMatcher.Tick).GetSingleEntity(); } }
        public TickComponent tick { get { return tickEntity.tick; } }
        public bool hasTick { get { return tickEntity != null; } }

        /// <summary>
        /// Fails when a tick holder already exists; the value is a ulong, so it cannot be negative.
        /// </summary>
        public Entity SetTick(ulong newValue)
        {
            if (hasTick)
            {
                throw new InvalidOperationException("Could not set tick: the pool already has an entity with TickComponent. Use pool.ReplaceTick().");
            }
            var entity = CreateEntity();
            entity.AddTick(newValue);
            return entity;
        }

        /// <summary>
        /// With no tick entity, ReplaceTick(5) creates one holding 5; ReplaceTick(6) then changes
        /// that entity in place.
        /// </summary>
        public Entity ReplaceTick(ulong newValue)
        {
            var entity = tickEntity;
            if (entity == null)
            {
                entity = SetTick(newValue);
            }
            else
            {
                entity.ReplaceTick(newValue);
            }
            return entity;
        }
    }
}
