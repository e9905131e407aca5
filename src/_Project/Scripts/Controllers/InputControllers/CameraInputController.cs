/*
 * Pans the main camera along x for one finger and keeps it within limits derived from the board
 * width. With input status "gridSelecting" a drag moves the camera directly, while with
 * "harvester" it edge-scrolls instead. Every down, drag and up is also forwarded to the
 * TileInputController. After the finger lifts, Update keeps the camera gliding on the last drag
 * delta until the next finger down.
 */
using Entitas;
using Lean;
using UnityEngine;

namespace BrataRen.Farmest
{
    public class CameraInputController : IInputController
    {
        private float cameraStartPositionX;
        private TileInputController tileInputController;
        private Pool gamePool;
        private Vector2 worldDelta;
        private Vector2 lastFingerWorldPosition;

        private bool fingerMoved;
        private float floatSpeed;

        public CameraInputController(TileInputController tileInputController)
        {
            gamePool = Pools.sharedInstance.game;
            this.tileInputController = tileInputController;
        }

        #region BASE METHODS

        public void OnFingerDown(LeanFinger finger)
        {
            cameraStartPositionX = Camera.main.transform.position.x;
            tileInputController.OnFingerDown(finger);

            worldDelta = Vector2.zero;
            lastFingerWorldPosition = InputUtils.GetWorldPosition(finger);

            fingerMoved = false;
        }

        public void OnFingerDrag(LeanFinger finger)
        {
            if (gamePool.inputStatus.status.Equals("gridSelecting") && ConfigUtils.config.tutorials[3].isCompleted)
            {
                // A pan beyond 0.16 world units from the finger-down camera x counts as scrolling
                // and drops any tile picked for purchase.
                if(Mathf.Abs(Camera.main.transform.position.x - cameraStartPositionX)>0.16f)
                    tileInputController.DeSelectTileEntity();
                    
                fingerMoved = false;
                // lastFingerWorldPosition stays at the touch-down point while the finger's world
                // position shifts with the camera, so moving by the negative keeps that point
                // under the finger: touching at x 3 and now reading 4 moves the camera 1 left.
                worldDelta = (Vector2)InputUtils.GetWorldPosition(finger) - lastFingerWorldPosition;
                Camera.main.transform.Translate(-worldDelta.x, 0, 0, Space.World);

                CheckBounds();
            }
            else if (gamePool.inputStatus.status.Equals("harvester") && ConfigUtils.config.tutorials[1].isCompleted)
            {
                Vector3 worldPosition = InputUtils.GetWorldPosition(finger) + new Vector3(0, 0.75f, 0);
                DragCamera(worldPosition);
            }

            tileInputController.OnFingerDrag(finger);
        }

        public void OnFingerUp(LeanFinger finger)
        {
            tileInputController.OnFingerUp(finger);

            // Update divides floatSpeed by 1.5 before each step, so glide steps are 2/3, 4/9, and
            // so on of the last delta, about twice that delta in total.
            fingerMoved = true;
            floatSpeed = 1f;
        }

        #endregion BASE METHODS

        #region AUTO DRAG

        /// <summary>
        /// Edge-scrolls once the position is within 1.5 units of a visible side, by half the
        /// overshoot: at orthographic size 5 and 16:9 the half-width is 8.89, so from camera x 0 a
        /// finger at 8.39 moves the camera to 0.5.
        /// </summary>
        public void DragCamera(Vector3 worldPosition)
        {
            if (ConfigUtils.config.tutorials[3].isCompleted)
            {
                float cameraX = Camera.main.transform.position.x;

                float orthoSize = Camera.main.orthographicSize;
                float mainCameraLimit = GetXLimit();

                if (worldPosition.x > cameraX + orthoSize * Screen.width / Screen.height - 1.5f)
                {
                    float diff = Mathf.Abs((cameraX + orthoSize * Screen.width / Screen.height - 1.5f) - worldPosition.x) / 2;
                    float lerpedX = Mathf.Clamp(cameraX + diff, -mainCameraLimit, mainCameraLimit);
                    Camera.main.transform.position = new Vector3(lerpedX, 0, -10);
                }
                else if (worldPosition.x < cameraX - orthoSize * Screen.width / Screen.height + 1.5f)
                {
                    float diff = Mathf.Abs((cameraX - orthoSize * Screen.width / Screen.height + 1.5f) - worldPosition.x) / 2;
                    float lerpedX = Mathf.Clamp(cameraX - diff, -mainCameraLimit, mainCameraLimit);
                    Camera.main.transform.position = new Vector3(lerpedX, 0, -10);
                }
            }
        }

        #endregion AUTO DRAG

        #region BOUNDS

        /// <summary>
        /// A 30-unit-wide board allows camera x from -10 to 10.
        /// </summary>
        private float GetXLimit()
        {
            return GridUtils.GetBoardWidth(gamePool.gridEntity.gridConfig) / 2f - 5f;
        }

        private void CheckBounds()
        {
            float mainCameraLimit = GetXLimit();
            Vector3 cameraPosition = Camera.main.transform.position;
            if (cameraPosition.x > mainCameraLimit)
                cameraPosition.x = mainCameraLimit;
            else if (cameraPosition.x < -mainCameraLimit)
                cameraPosition.x = -mainCameraLimit;
            Camera.main.transform.position = cameraPosition;
        }

        #endregion BOUNDS

        #region FLOATING BEHAVIOR

        public void Update()
        {
            if (fingerMoved)
            {
                if (Mathf.Abs(worldDelta.x) > 0.05f)
                {
                    floatSpeed /= 1.5f;
                    Camera.main.transform.Translate(-worldDelta.x * floatSpeed, 0, 0, Space.World);
                    CheckBounds();
                }
            }
        }

        #endregion FLOATING BEHAVIOR
    }
}
