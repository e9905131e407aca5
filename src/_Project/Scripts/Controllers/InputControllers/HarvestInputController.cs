/*
 * Drives the harvesting gesture. Finger down switches the shared input status to "harvester",
 * which CameraInputController also reads. Dragging moves an indicator and flags each crop,
 * building or animal under the finger with Harvest. Finger up restores "gridSelecting" and hides
 * the indicator.
 */
using UnityEngine;
using Lean;
using Entitas;

namespace BrataRen.Farmest
{
    public class HarvestInputController : IInputController
    {
        private GameObject indicator;
        private CameraInputController cameraController;
        /// <summary>
        /// Holds the sprite currently shown, so the sprite is swapped only when the multiplier
        /// changes. A multiplier other than 1, 2 or 4 keeps the last sprite.
        /// </summary>
        private string previousIndicatorType = "x1";
        public HarvestInputController(InputController inputController,
            CameraInputController cameraController)
        {
            // One pooled indicator is reused for the controller's lifetime, hidden until the first
            // drag and parented under the InputController's object.
            indicator = ObjectPool.GetInstance().GetObject("harvestIndicator");
            indicator.gameObject.SetActive(false);
            indicator.transform.SetParent(inputController.gameObject.transform);
            this.cameraController = cameraController;
        }

        public void OnFingerDown(LeanFinger finger)
        {
            SessionUtils.InitHarvestData();
            Pools.sharedInstance.game.ReplaceInputStatus("harvester");

            AnalyticsUtils.SendUIEvent("harvester", "ingame_menu");
        }

        public void OnFingerDrag(LeanFinger finger)
        {
            Vector3 position = InputUtils.GetWorldPosition(finger);
            position.z = 0;
            indicator.transform.position = position;
            indicator.SetActive(true);
            if (ProductUtils.CurrentHarvestMultiplier() == 4 &&
                !previousIndicatorType.Equals("x4"))
            {
                indicator.GetComponent<SpriteRenderer>().sprite =
                    UtilVisualFactory.Instance.GetSprite("collectX4");
                previousIndicatorType = "x4";
            }
            else if (ProductUtils.CurrentHarvestMultiplier() == 2 &&
                !previousIndicatorType.Equals("x2"))
            {
                indicator.GetComponent<SpriteRenderer>().sprite =
                    UtilVisualFactory.Instance.GetSprite("collectX2");
                previousIndicatorType = "x2";
            }
            else if (ProductUtils.CurrentHarvestMultiplier() == 1 &&
                !previousIndicatorType.Equals("x1"))
            {
                indicator.GetComponent<SpriteRenderer>().sprite =
                    UtilVisualFactory.Instance.GetSprite("collectX1");
                previousIndicatorType = "x1";
            }

            Entity entity = InputUtils.GetItem(position);
            if (entity != null)
            {
                if (entity.hasCrop || entity.hasBuilding || entity.hasAnimal)
                    entity.IsHarvest(true);
            }
            // Unlike the grid-dragging caller, this passes the finger point without the 0.75
            // upward offset.
            cameraController.DragCamera(position);
        }

        public void OnFingerUp(LeanFinger finger)
        {
            Pools.sharedInstance.game.ReplaceInputStatus("gridSelecting");
            AnalyticsUtils.SendHarvestEvent();
            indicator.SetActive(false);
        }
    }
}
