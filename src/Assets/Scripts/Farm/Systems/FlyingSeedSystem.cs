/*
 * Spawns a decorative flying seed above the camera view at random intervals of 30 to 60 seconds.
 * Each seed is animated by three independent LeanTween loops: a sideways sway, a downward drift
 * and a rocking rotation. Every loop schedules its next step on completion and ends once
 * passesSanityChecks fails. That happens when the view is gone, when the FlyingSeed component is
 * missing, or when the seed has fallen below y -12. Falling out also flags the entity for
 * destruction one second later.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class FlyingSeedSystem : ISetPool, IInitializeSystem, IExecuteSystem
    {
        private Pool pool;
        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        /// <summary>
        /// The absolute Time.time at which the next seed spawns.
        /// </summary>
        private float nextSpawnTime;
        
        //in seconds
        private float animTime = 2f;
        /// <summary>
        /// When true, Initialize spawns four seeds at fixed points with a fixed 60 s interval, and
        /// no seed's tween loops are started.
        /// </summary>
        private bool debug = false;
        private float nextSpawnTimeMin = 30f;
        private float nextSpawnTimeMax = 60f;
        public void Initialize()
        {
            
            if (debug)
            {
                nextSpawnTimeMin = 60f;
                nextSpawnTimeMax = 60f;
                spawnSeed(Vector2.one);
                spawnSeed(Vector2.one);
                spawnSeed(new Vector3(0,-0.5f));
                spawnSeed(new Vector3(2,3));   
            }
            
            // Example: Time.time 10 and a roll of 42 schedule the first spawn at 52.
            nextSpawnTime = Time.time + Random.Range(nextSpawnTimeMin,nextSpawnTimeMax);
        }


        public void Execute()
        {
            // At most one seed spawns per frame, even after a long frame.
            if (Time.time >= nextSpawnTime)
            {
                spawnSeed();
                nextSpawnTime = Time.time + Random.Range(nextSpawnTimeMin,nextSpawnTimeMax);   
            }
        }

        private void spawnSeed(Vector3? atPosition = null)
        {

            Vector3 spawnPos;
            if (atPosition == null)
            {
                // By default, x is random in [-3, 3], and y is 2 units above the top edge of the
                // main camera's viewport.
                spawnPos = new Vector3(Random.Range(-3f, 3f), Camera.main.ViewportToWorldPoint(Vector3.one).y + 2f, 0);


            }
            else
            {
                spawnPos = atPosition.Value;
            }

            // Position and scale are set at creation, but each tween step needs e.hasView and
            // stops if the view is absent.
            Entity flyingSeedEntity = pool.CreateEntity();
            flyingSeedEntity.AddFlyingSeed(true, true);
            flyingSeedEntity.AddPrefab("FlyingSeed");
            flyingSeedEntity.AddPosition(spawnPos);
            flyingSeedEntity.AddScale(Vector3.one * 0.45f);


            if (!debug)
            {
                initSeed(flyingSeedEntity, 1);
            }
            // The session counter is increased for every spawned seed, including debug seeds.
            SessionUtils.IncreaseLeavesDropped();
            
            
        }
        

        /// <summary>
        /// Starts all three loops after the same delay; a seed that still has no view when they
        /// start never animates.
        /// </summary>
        void initSeed(Entity seed, float delay)
        {


            LeanTween.delayedCall(delay, () =>
            {
                SlideX(seed);
            });
            
            LeanTween.delayedCall( delay, () =>
            {
                DropY(seed);
            });
            
            LeanTween.delayedCall(delay, () =>
            {
                RotateZ(seed);
            });

            
        }

        
        private void DropY(Entity e)
        {
            if (!passesSanityChecks(e)) { return; }
            
            GameObject _seedOb = e.view.controller.gameObject; 
  
            // Each step drops 1 unit over animTime (2 s) and then repeats, for an average fall of
            // about 0.5 units per second.
            LeanTween.moveY(_seedOb, _seedOb.transform.position.y-1, animTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
            {
                DropY(e);
            });
     
        }

        private void SlideX(Entity e)
        {
            if (!passesSanityChecks(e)) { return; }
            
            GameObject _seedOb = e.view.controller.gameObject;

            // The direction flips before every slide, so successive slides alternate right and
            // left.
            e.flyingSeed.directionRight = !e.flyingSeed.directionRight;
            bool _directionRight = e.flyingSeed.directionRight;

            // Example: when directionRight is true, the seed moves +2 to +4 units, and the next
            // slide moves -2 to -4.
            float _randomDistance = Random.Range(2f, 4f) * (_directionRight ? 1 : -1);
            

            LeanTween.moveX(_seedOb, _seedOb.transform.position.x+_randomDistance, animTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
            {
                SlideX(e);
            });
            
            
        }
        private void RotateZ(Entity e)
        {
            if (!passesSanityChecks(e)) { return; }
            
            GameObject _seedOb = e.view.controller.gameObject;
            
            e.flyingSeed.rotationDirection = !e.flyingSeed.rotationDirection;
            bool _rotationDirection = e.flyingSeed.rotationDirection;
            
            // Integer Random.Range excludes its maximum, so each swing is 15 to 29 degrees,
            // alternating in sign.
            LeanTween.rotateZ(_seedOb, _seedOb.transform.eulerAngles.z + Random.Range(15, 30) * (_rotationDirection ? 1 : -1), animTime).setOnComplete(() =>
            {
                RotateZ(e);
            });
        }

        /// <summary>
        /// The order matters: isOut reads e.view, and it schedules destruction as a side effect
        /// when the seed is out.
        /// </summary>
        private bool passesSanityChecks(Entity e)
        {
            if (e == null) { return false; }
            if (!e.hasView) { return false; }
            if (isOut(e)) { return false; }
            if (!e.hasFlyingSeed){ return false; }

            
            return true;
        }

        private bool isOut(Entity e)
        {
            
            if (!e.hasView)
            {
                return true;
            }
            GameObject _seedOb = e.view.controller.gameObject;

            // All three loops can reach this point, so several delayed calls may be queued; the
            // isDestroy check keeps the flag from being added repeatedly.
            if (_seedOb.transform.position.y < -12)
            {
                LeanTween.delayedCall(1f, () =>
                {
                    if (e != null && !e.isDestroy)
                    {
                        e.IsDestroy(true);    
                    }
                });
                
                return true;
            }

            return false;
        }
    }
}
