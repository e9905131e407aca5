/*
 * Visual feedback helpers: a curved LeanTween Bezier path between two points, a particle tint
 * blended by a fill ratio, a harvest effect created as a new game-pool entity at another entity's
 * position, and a burst of pooled coins flown to the top of the screen. The coin burst borrows its
 * objects from ObjectPool and hands each one back when that coin's tween completes.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public static class AnimationUtils
    {
        private static readonly Color emptyParticleColor = new Color(1f, 1f, 1f, 0.6f);
        private static readonly Color fullParticleColor = new Color(1f, 0.85f, 0.25f, 1f);

        // side 0 bends the arc to the left of the straight line, side 1 to the right.
        public static LTBezierPath CreateBezierPath(Vector3 from, Vector3 to, int side)
        {
            Vector3 direction = to - from;
            // The bend is the direction turned a quarter turn in the XY plane and halved, so it
            // grows with the distance. Any side other than 0 bends right. For example, from
            // (0,0,0) to (4,0,0) the bend is (0,2,0), which gives controls at (1,2,0) and (3,2,0).
            Vector3 bend = new Vector3(-direction.y, direction.x, 0f) * (side == 0 ? 0.5f : -0.5f);

            Vector3 startControl = from + direction * 0.25f + bend;
            Vector3 endControl = from + direction * 0.75f + bend;

            // LeanTween order: start, end control, start control, end
            return new LTBezierPath(new Vector3[] { from, endControl, startControl, to });
        }

        public static Color GetParticleColor(float ratio)
        {
            // Color.Lerp clamps ratio to 0..1, so 0 or less gives the translucent white and 1 or
            // more gives the opaque gold.
            return Color.Lerp(emptyParticleColor, fullParticleColor, ratio);
        }

        public static void CreateHarvestEffect(Entity e, string productId)
        {
            Entity fxEntity = Pools.sharedInstance.game.CreateEntity();
            // The source entity must have a position component.
            fxEntity.AddPosition(e.position.value);
            fxEntity.AddPrefab("HarvestFx");
            fxEntity.AddHarvestParticle(productId);
            fxEntity.IsParticle(true);
        }

        // Visual only: the caller pays the gold.
        public static void CreateCoinCollectionAnimation(int amount, Vector3 worldPos)
        {
            // This is the top centre of the main camera's viewport. Its z is copied from the start
            // point so the coins move only in that plane.
            Vector3 target = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1f, 0f));
            target.z = worldPos.z;

            // An amount of 0 or less still shows one coin, and an amount of 25 shows ten.
            int coinCount = Mathf.Clamp(amount, 1, 10);
            for (int i = 0; i < coinCount; i++)
            {
                GameObject coin = ObjectPool.GetInstance().GetObject("Coin");
                coin.transform.position = worldPos + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0f);
                coin.SetActive(true);

                // Each coin flies 0.05 s longer than the one before it, so ten coins land between
                // 0.5 s and 0.95 s.
                LeanTween.move(coin, target, 0.5f + i * 0.05f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    ObjectPool.GetInstance().ReturnObject(coin);
                });
            }
        }
    }
}
