/*
 * Each frame, empties the set of entities flagged for composting. A crop of level 1 or higher is
 * sold through CropUtils. A crop below level 1 only loses the flag. Any entity without a crop is
 * reported to analytics if it is an unidentified crop, freed from its grid cell and flagged for
 * destruction.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class ComposterSystem : ISetPool, IInitializeSystem, IExecuteSystem
    {
        Pool pool;
        Group compostGroup;

        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        public void Initialize()
        {
            compostGroup = pool.GetGroup(GameMatcher.Compost);
        }

        public void Execute()
        {
            foreach (Entity e in compostGroup.GetEntities())
            {
                if (e.hasCrop)
                {
                    
                    // Crops below level 1 are not sold; clearing the flag keeps them from being
                    // reprocessed on later frames.
                    if (e.crop.data.level < 1)
                    {
                        e.IsCompost(false);
                        continue;
                    }
                    
                    CropUtils.SellCrop(e, true);
                }
                else
                {
                   
                    if (e.hasUnidentifiedCrop)
                    {
                        // Records the unidentified crop's id and level as an earn event with zero
                        // value before it is removed.
                        AnalyticsUtils.SendEconEarnEvent("destroy", e.unidentifiedCrop.data.id, e.unidentifiedCrop.data.level, 0);
                    }

                    // The grid cell at the entity's origin is freed first; the Destroy flag then
                    // hands the entity to DestroyEntitySystem. The entity must have a gridElement.
                    GridUtils.Remove(e.gridElement.gridEntity, e.gridElement.origin);
				    e.IsDestroy(true);
                }
            }
        }
    }
}
