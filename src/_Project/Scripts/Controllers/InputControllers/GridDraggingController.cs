/*
 * Lets the player pick up the item occupying a grid tile, carry it and drop it on another tile, or
 * tap it to open its info panel. A finger down only remembers the item. The drag starts once the
 * finger has moved 0.16 world units, after which the item's view follows the finger and the camera
 * edge-scrolls. On finger up a drag ends with a Placement component for the chosen tile or for the
 * item's original origin, while a tap with no drag opens a panel. The selection and drag flag are
 * cleared on every finger up while enabled.
 */
using UnityEngine;
using Entitas;
using Lean;
using System.Collections.Generic;
using BrataRen.Framework.Services;

namespace BrataRen.Farmest
{
    public class GridDraggingController : IInputController
    {
        private CameraInputController cameraController;
        private Entity selectedEntity;
        private bool dragging;
        /// <summary>
        /// When false, all three finger handlers return immediately and leave selection and drag
        /// state untouched.
        /// </summary>
        private bool isEnabled = true;

        public GridDraggingController(CameraInputController cameraController)
        {
            this.cameraController = cameraController;
        }

        public void SetActive(bool value)
        {
            isEnabled = value;
        }

        public void OnFingerDown(LeanFinger finger)
        {
            if (!isEnabled)
            {
                return;
            }
            Vector3 worldPosition = InputUtils.GetWorldPosition(finger);

            List<Entity> entities = InputUtils.GetEntities(worldPosition);

            foreach (Entity entity in entities)
            {
                if (entity.hasTile)
                {
                    Entity[,] items = entity.tile.gridEntity.grid.items;
                    IntVector2 p = entity.tile.position;
                    // Tile hits without an item let the search go on, and the first tile that
                    // holds an item wins.
                    selectedEntity = items[p.x, p.y];
                    if (selectedEntity != null)
                        break;
                }
            }
        }

        public void OnFingerDrag(LeanFinger finger)
        {
            if (!isEnabled)
            {
                return;
            }
            // Once the threshold is crossed, dragging stays true until finger up, even if the
            // finger returns to its start.
            if (DragThreshold(finger.StartScreenPosition, finger.ScreenPosition))
            {
                if (!dragging)
                {
                    dragging = true;
                    // The pick-up sound plays once per drag, on the first frame past the
                    // threshold.
                    DragAudioEffect();
                }
            }

            if (dragging)
            {
                // The carried item is raised 0.75 units above the finger's point.
                Vector3 worldPosition = InputUtils.GetWorldPosition(finger) + new Vector3(0, 0.75f, 0);

                if (selectedEntity != null)
                {
                    cameraController.DragCamera(worldPosition);

                    // Move selectedEntity to (worldPosition)
                    selectedEntity.view.controller.gameObject.transform.position = worldPosition;

                    // Change item state to selected
                    if (!selectedEntity.isSelected)
                        selectedEntity.IsSelected(true);
                }
            }
        }

        public void OnFingerUp(LeanFinger finger)
        {
            if (!isEnabled)
            {
                return;
            }
            if (dragging && selectedEntity != null)
            {
                Vector3 worldPosition = InputUtils.GetWorldPosition(finger) + new Vector3(0, 0.75f, 0);

                Entity targetTileEntity = GetTargetTile(worldPosition);
                // Selection is cleared before placement, whatever target is chosen.
                selectedEntity.IsSelected(false);

                Entity sourceGridEntity = selectedEntity.gridElement.gridEntity;
                IntVector2 currentOrigin = selectedEntity.gridElement.origin;

                if (targetTileEntity != null && targetTileEntity.hasTile && targetTileEntity.tile.data.isBought)
                {
                    // While tutorial 0 or 1 is incomplete, TutorialDropHacks places the item
                    // itself and returns false, so the Placement is added only once.
                    if (TutorialDropHacks(sourceGridEntity, currentOrigin, targetTileEntity))
                        selectedEntity.AddPlacement(targetTileEntity.tile.gridEntity, targetTileEntity.tile.position);
                }
                else
                {
                    // A drop off the grid or on an unbought tile returns the item to its own
                    // origin.
                    selectedEntity.AddPlacement(sourceGridEntity, currentOrigin);
                }
            }
            else if (selectedEntity != null)
            {
                // A tap without a drag opens one panel, chosen by the first matching component:
                // crop or unidentified crop, building, decoration, then animal.
                if (ConfigUtils.config.tutorials[3].isCompleted)
                {
                    if (selectedEntity.hasCrop || selectedEntity.hasUnidentifiedCrop)
                    {
                        UiUtils.Crop.EnableItemInfoPanel(selectedEntity);
                    }
                    else if (selectedEntity.hasBuilding)
                    {
                        UiUtils.Building.EnableBuildingPanel(selectedEntity);
                    }
                    else if (selectedEntity.hasDecoration)
                    {
                        UiUtils.Decoration.EnableInfoPanel(selectedEntity);
                    }
                    else if (selectedEntity.hasAnimal)
                    {
                        UiUtils.Animal.EnableInfoPanel(selectedEntity);
                    }
                }
            }

            dragging = false;
            selectedEntity = null;
        }

        /// <summary>
        /// Before tutorial 0 is complete every drop goes back, and before tutorial 1 only two tiles
        /// accept it. Returns true only when both are complete, which lets the caller place the
        /// item.
        /// </summary>
        private bool TutorialDropHacks(Entity sourceGridEntity, IntVector2 currentOrigin, Entity targetTile)
        {
            if (!ConfigUtils.config.tutorials[0].isCompleted)
            {
                selectedEntity.AddPlacement(sourceGridEntity, currentOrigin);
                return false;
            }
            else if (!ConfigUtils.config.tutorials[1].isCompleted)
            {
                IntVector2 boardSize = Pools.sharedInstance.game.gridEntity.gridConfig.gridSize;

                // These are integer halves of the grid size: a 9 by 9 grid accepts (4,4) and
                // (3,3), and a 10 by 8 grid accepts (5,4) and (4,3).
                if (targetTile.tile.position.Equals(new IntVector2(boardSize.x / 2, boardSize.y / 2))
                    || targetTile.tile.position.Equals(new IntVector2(boardSize.x / 2 - 1, boardSize.y / 2 - 1)))
                {
                    selectedEntity.AddPlacement(targetTile.tile.gridEntity, targetTile.tile.position);
                }
                else
                {
                    selectedEntity.AddPlacement(sourceGridEntity, currentOrigin);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Subtracts the local offset from the item's origin node to the center of all its nodes,
        /// so the point is treated as the item's center and the tile found is the one its origin
        /// would land on. Returns the first tile hit, or null.
        /// </summary>
        private Entity GetTargetTile(Vector3 worldPosition)
        {
            if (selectedEntity == null)
            {
                return null;
            }
            Entity gridEntity = selectedEntity.gridElement.gridEntity;
            IntVector2 origin = selectedEntity.gridElement.origin;
            IntVector2 size = selectedEntity.gridElement.size;
            Vector3 localCenterOfObject = GridUtils.GetLocalCenterOfNodes(gridEntity.gridConfig, origin, size);
            Vector3 localGridPosition = GridUtils.GetLocalGridPosition(gridEntity.gridConfig, origin);
            Vector3 localStartToCenter = localCenterOfObject - localGridPosition;
            Vector3 correctWorldPosition = worldPosition - localStartToCenter;

            List<Entity> entities = InputUtils.GetEntities(correctWorldPosition);

            foreach (Entity entity in entities)
            {
                if (entity.hasTile)
                {
                    return entity;
                }
            }
            return null;
        }

        /// <summary>
        /// Only x and y distance counts. The 0.16 world units match the pan distance at which
        /// CameraInputController drops a tile selection.
        /// </summary>
        private bool DragThreshold(Vector2 startScreenPosition, Vector2 currentScreenPosition)
        {
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(startScreenPosition);
            Vector3 currentWorldPosition = Camera.main.ScreenToWorldPoint(currentScreenPosition);

            worldPosition.z = 0;
            currentWorldPosition.z = 0;

            float distance = Vector3.Distance(currentWorldPosition, worldPosition);
            if (distance >= 0.16f)
                return true;

            return false;
        }

        /// <summary>
        /// Only crops, buildings and animals with id cow or chicken get a sound, and anything else
        /// drags silently.
        /// </summary>
        private void DragAudioEffect()
        {
            if (selectedEntity != null && selectedEntity.hasCrop)
                GameServices.GetAudioService().PlayEffect("cropuprooted");
            else if (selectedEntity != null && selectedEntity.hasBuilding)
                GameServices.GetAudioService().PlayEffect("building_pickedup");
            else if (selectedEntity != null && selectedEntity.hasAnimal)
                if (selectedEntity.animal.data.id.Equals("cow"))
                    GameServices.GetAudioService().PlayEffect("cow_pickedup");
                else if (selectedEntity.animal.data.id.Equals("chicken"))
                    GameServices.GetAudioService().PlayEffect("chicken_pickedup");
        }
    }
}
