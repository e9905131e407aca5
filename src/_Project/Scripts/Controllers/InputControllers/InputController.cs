/*
 * Owns the per-gesture input controllers and routes Lean Touch finger events to at most one of
 * them. The type chosen at finger down, from what lies under the finger, stays fixed for the whole
 * gesture. A small state machine (NONE, then DOWN, then DRAG, then back to NONE) keeps further
 * finger downs from starting another gesture until the current one ends. Update only drives the
 * camera glide.
 */
using Entitas;
using Lean;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace BrataRen.Farmest
{

    public class InputController : MonoBehaviour
    {
        private InputType currentInputType;
        private LeanFinger currentFinger;
        private InputState currentState;

        public GridDraggingController gridDraggingController { get; private set; }
        public CameraInputController cameraInputController { get; private set; }
        public FloatingInputController floatingInputController { get; private set; }
        public TileInputController tileInputController { get; private set; }
        public HarvestInputController harvestInputController { get; private set; }

        public InputController()
        {

        }

        #region UNITY MONO

        private void Awake()
        {
            // Built in dependency order: the tile controller first, then the camera controller
            // that wraps it, then the controllers that edge-scroll through the camera.
            tileInputController = new TileInputController();
            cameraInputController = new CameraInputController(tileInputController);
            gridDraggingController = new GridDraggingController(cameraInputController);
            floatingInputController = new FloatingInputController();
            harvestInputController = new HarvestInputController(this, cameraInputController);

            // OnFingerSet is raised every frame a finger touches, so it serves as the drag event.
            // The handlers are removed again in OnDestroy.
            LeanTouch.OnFingerDown += OnFingerDown;
            LeanTouch.OnFingerSet += OnFingerDrag;
            LeanTouch.OnFingerUp += OnFingerUp;

        }

        private void OnDestroy()
        {
            LeanTouch.OnFingerDown -= OnFingerDown;
            LeanTouch.OnFingerSet -= OnFingerDrag;
            LeanTouch.OnFingerUp -= OnFingerUp;
        }

        #endregion UNITY MONO

        #region INPUT METHODS

        private void OnFingerDown(LeanFinger finger)
        {
            // A finger down while a gesture is in progress is ignored.
            if (currentState == InputState.NONE)
            {
                currentFinger = finger;
                currentInputType = GetInputType(currentFinger);

                // InputType.NONE has no case, so nothing is forwarded, but the state still
                // advances and the gesture still ends normally.
                switch (currentInputType)
                {
                    case InputType.GRID_DRAGGING:
                        // Grabbing an item or a flying seed drops any tile selected for purchase,
                        // here and on each drag.
                        tileInputController.DeSelectTileEntity();
                        gridDraggingController.OnFingerDown(currentFinger);
                        break;

                    case InputType.FLOATING_OBJ:
                        tileInputController.DeSelectTileEntity();
                        floatingInputController.OnFingerDown(currentFinger);
                        break;

                    case InputType.CAMERA:
                        cameraInputController.OnFingerDown(currentFinger);
                        break;

                    case InputType.HARVESTER:
                        harvestInputController.OnFingerDown(currentFinger);
                        break;
                }

                currentState = InputState.DOWN;
            }
        }

        private void OnFingerDrag(LeanFinger finger)
        {
            // The first drag moves DOWN to DRAG. The event's own finger is ignored and the tracked
            // finger is forwarded.
            if (currentState == InputState.DOWN || currentState == InputState.DRAG)
            {
                if (currentFinger == null)
                    return;

                switch (currentInputType)
                {
                    case InputType.GRID_DRAGGING:
                        tileInputController.DeSelectTileEntity();
                        gridDraggingController.OnFingerDrag(currentFinger);
                        break;

                    case InputType.FLOATING_OBJ:
                        tileInputController.DeSelectTileEntity();
                        floatingInputController.OnFingerDrag(currentFinger);
                        break;

                    case InputType.CAMERA:
                        cameraInputController.OnFingerDrag(currentFinger);
                        break;

                    case InputType.HARVESTER:
                        harvestInputController.OnFingerDrag(currentFinger);
                        break;
                }

                currentState = InputState.DRAG;
            }
        }

        private void OnFingerUp(LeanFinger finger)
        {
            // Only a gesture that reached DRAG is ended; an up event that arrives while still in
            // DOWN leaves the state unchanged.
            if (currentState == InputState.DRAG)
            {
                if (currentFinger == null)
                    return;

                switch (currentInputType)
                {
                    case InputType.GRID_DRAGGING:
                        gridDraggingController.OnFingerUp(currentFinger);
                        break;

                    case InputType.FLOATING_OBJ:
                        floatingInputController.OnFingerUp(currentFinger);
                        break;

                    case InputType.CAMERA:
                        cameraInputController.OnFingerUp(currentFinger);
                        break;

                    case InputType.HARVESTER:
                        harvestInputController.OnFingerUp(currentFinger);
                        break;
                }

                currentFinger = null;
                currentState = InputState.NONE;
            }
        }

        /// <summary>
        /// Checks in priority order: the harvester button, the GUI, a flying seed, an occupied
        /// tile, and otherwise the camera. The collider list is gathered once, and both world
        /// checks read the same list.
        /// </summary>
        private InputType GetInputType(LeanFinger finger)
        {
            Vector3 worldPoint = InputUtils.GetWorldPosition(finger);
            List<Entity> worldEntities = InputUtils.GetEntities(worldPoint);

            //check if HARVESTER Button is active
            PointerEventData pe = new PointerEventData(EventSystem.current);
            pe.position = finger.ScreenPosition;
            List<RaycastResult> hits = new List<RaycastResult>();
            // UI raycast against the EventSystem, independent of the Physics2D hits above.
            EventSystem.current.RaycastAll(pe, hits);

            if (hits.Count > 0)
            {
                // The harvester button counts only with no active tutorial or during the Harvest1
                // tutorial, and only while the in-game menu is active.
                if (Main.tutorialController.activeTutorial == null || Main.tutorialController.activeTutorial.id.Equals("Harvest1"))
                {
                    foreach (RaycastResult hit in hits)
                    {
                        if (hit.gameObject.GetComponent<HarvesterButton>() != null)
                            if (Main.GetInstance().menuManager.activeMenu.type.Equals(MenuSystem.MenuType.InGame))
                                return InputType.HARVESTER;
                    }
                }
            }

            // Until tutorial 1 is complete, a touch over the GUI is not blocked and falls through
            // to the world checks.
            if (finger.IsOverGui && ConfigUtils.config.tutorials[1].isCompleted)
                return InputType.NONE;

            foreach (Entity entity in worldEntities)
            {
                if (entity.hasFlyingSeed)
                {
                    return InputType.FLOATING_OBJ;
                }
            }

            foreach (Entity entity in worldEntities)
            {
                if (entity.hasTile)
                {
                    var items = entity.tile.gridEntity.grid.items;
                    var p = entity.tile.position;
                    // A tile alone is not enough: its grid cell must hold an item.
                    if (items[p.x, p.y] != null)
                    {
                        return InputType.GRID_DRAGGING;
                    }
                }
            }

            return InputType.CAMERA;
        }

        #endregion INPUT METHODS

        #region FLOATING BEHAVIOR

        private void Update()
        {
            cameraInputController.Update();
        }

        #endregion FLOATING BEHAVIOR
    }
}
