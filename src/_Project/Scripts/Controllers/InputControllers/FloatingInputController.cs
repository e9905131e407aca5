/*
 * Handles a tap on a flying seed by sending it into a newly created crop on a random empty grid
 * tile. The seed's FlyingSeed component is removed at once, so later touches no longer classify it
 * as a floating object, while its view tweens along a curved path. Only when the tween completes
 * is the seed destroyed and the new crop shown.
 */
using UnityEngine;
using Entitas;
using Lean;

namespace BrataRen.Farmest
{
    public class FloatingInputController : IInputController
    {
        public FloatingInputController()
        {
        }

        #region BASE METHODS

        public void OnFingerDown(LeanFinger finger)
        {
            Vector3 fingerWorldPosition = InputUtils.GetWorldPosition(finger);
            Entity floatingObjectEntity = InputUtils.GetFloatingObject(fingerWorldPosition);
            ActivateFlyingSeed(floatingObjectEntity);
        }

        public void OnFingerDrag(LeanFinger finger)
        {
        }

        public void OnFingerUp(LeanFinger finger)
        {
        }

        #endregion BASE METHODS

        #region OPEN FLYING SEED

        private void ActivateFlyingSeed(Entity flyingSeedE)
        {
            // Before tutorial 3 is complete, or when no empty tile exists, the tap does nothing.
            if (!ConfigUtils.config.tutorials[3].isCompleted)
                return;

            Entity gridEntity = Pools.sharedInstance.game.gridEntity;
            if (gridEntity == null || !(GridUtils.HasEmptyTile(gridEntity)))
            {
                return;
            }

            IntVector2 emptyTile = GridUtils.GetRandomEmptyTileFrom(gridEntity);
            UnidentifiedCropData unknownCropData = CropUtils.CreateUnidentifiedCropData(1);

            // ghost crop appear
            Entity unidentifiedCropEntity = CropUtils.CreateUnidentifiedCropEntity(
                Pools.sharedInstance.game, emptyTile, unknownCropData, false);

            SessionUtils.IncreaseLeavesCaught();

            // Duration scales with distance at 30 units per second, so a 15-unit flight takes 0.5
            // seconds.
            float speed = 30.0f; //in m/s
            float distance = (GridUtils.GetWorldGridPosition(gridEntity.gridConfig, emptyTile) - flyingSeedE.view.controller.gameObject.transform.position).magnitude;
            float duration = distance / speed;

            // Drops any tween still running on the seed object before the arc starts.
            LeanTween.cancel(flyingSeedE.view.controller.gameObject);

            Vector3 start = flyingSeedE.view.controller.position;
            Vector3 end = GridUtils.GetWorldGridPosition(gridEntity.gridConfig, emptyTile);
            // Random.Range with integers excludes the upper bound, so the last argument is 0 or 1.
            LTBezierPath arcPath = AnimationUtils.CreateBezierPath(start, end, Random.Range(0, 2));

            LeanTween.move(flyingSeedE.view.controller.gameObject, arcPath, duration).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
            {
                if (flyingSeedE != null)
                {
                    flyingSeedE.IsDestroy(true);
                }

                // The crop entity is rechecked because it may have lost its components before the
                // flight ended.
                if (unidentifiedCropEntity != null && unidentifiedCropEntity.hasUnidentifiedCrop && unidentifiedCropEntity.hasView)
                {
                    unidentifiedCropEntity.unidentifiedCrop.isVisible = true;
                    unidentifiedCropEntity.view.controller.gameObject.GetComponent<UnidentifiedCropViewController>().UpdateVisual();
                }
            });

            flyingSeedE.RemoveFlyingSeed();
        }

        #endregion OPEN FLYING SEED
    }
}
