/*
 * Implements two-tap tile purchase: a tap highlights a tile, a second tap on the same tile buys it
 * and clears the highlight, and a tap on another tile moves the highlight. Only the up event acts.
 * The down event just records the camera x, so that a gesture which panned the camera is not
 * treated as a tap. CameraInputController forwards events here and calls DeSelectTileEntity when a
 * pan exceeds 0.16.
 */
using UnityEngine;
using Lean;
using Entitas;
using System.Collections.Generic;

namespace BrataRen.Farmest
{
    public class TileInputController : IInputController
    {
        private float cameraStartPositionX;
        /// <summary>
        /// The single highlighted tile, or null. Its data.isSelected flag and its view are kept in
        /// step with this field.
        /// </summary>
        private Entity selectedTileEntity;

        public TileInputController()
        {

        }

        #region BASE METHODS

        public void OnFingerDown(LeanFinger finger)
        {
            cameraStartPositionX = Camera.main.transform.position.x;
        }

        public void OnFingerDrag(LeanFinger finger)
        {
        }

        public void OnFingerUp(LeanFinger finger)
        {
            Vector3 pWorldPosition = InputUtils.GetWorldPosition(finger);
            // z is not zeroed here, but the Physics2D query uses only x and y.
            Vector3 startPWorldPosition = Camera.main.ScreenToWorldPoint(finger.StartScreenPosition);

            BuyTile(startPWorldPosition, pWorldPosition);
        }

        #endregion BASE METHODS

        #region GRID

        private void BuyTile(Vector3 startWorldPoint, Vector3 targetWorldPoint)
        {
            if (ConfigUtils.config.tutorials[3].isCompleted)
            {
                // A tap requires tutorial 3 to be complete, less than 0.16 units of camera
                // movement since finger down, and the same tile position under the start and end
                // points.
                if (Mathf.Abs(Camera.main.transform.position.x - cameraStartPositionX) < 0.16f)
                {
                    List<Entity> startEntities = InputUtils.GetEntities(startWorldPoint);
                    List<Entity> targetEntities = InputUtils.GetEntities(targetWorldPoint);

                    Entity startTile = InputUtils.GetTile(startWorldPoint);
                    Entity targetTile = InputUtils.GetTile(targetWorldPoint);

                    if (targetTile != null && startTile != null && startTile.hasTile && targetTile.hasTile &&
                        targetTile.tile.position.Equals(startTile.tile.position))
                    {
                        if (selectedTileEntity == null)
                        {
                            selectedTileEntity = targetTile;
                            targetTile.tile.data.isSelected = true;
                            targetTile.view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();
                        }
                        else if (selectedTileEntity.tile.position.Equals(targetTile.tile.position))
                        {
                            GridUtils.PurchaseTile(targetTile);
                            DeSelectTileEntity();
                        }
                        else
                        {
                            DeSelectTileEntity();
                            selectedTileEntity = targetTile;
                            targetTile.tile.data.isSelected = true;
                            targetTile.view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the flag and refreshes the view before clearing the reference. Does nothing when
        /// no tile is highlighted.
        /// </summary>
        public void DeSelectTileEntity()
        {
            if (selectedTileEntity != null)
            {
                selectedTileEntity.tile.data.isSelected = false;
                selectedTileEntity.view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();
                selectedTileEntity = null;
            }
        }

        #endregion GRID
    }
}
