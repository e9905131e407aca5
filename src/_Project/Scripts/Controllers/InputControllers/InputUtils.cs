/*
 * Converts finger positions to world points on the z = 0 plane and finds the Entitas entities
 * whose colliders lie under such a point. The tile, item and flying-seed lookups all build on
 * GetEntities and return the first match in the order Physics2D reports hits, or null.
 */
using System.Collections.Generic;
using Entitas;
using Lean;
using UnityEngine;

namespace BrataRen.Farmest
{
    public static class InputUtils
    {
        /// <summary>
        /// Without a camera argument the main camera is used. z is zeroed so results lie on the 2D
        /// plane regardless of camera depth.
        /// </summary>
        public static Vector3 GetWorldPosition(LeanFinger finger, Camera cam = null)
        {
            if (cam == null)
            {
                cam = Camera.main;
            }

            Vector2 fingerScreenPosition = finger.ScreenPosition;
            Vector3 worldPoint = cam.ScreenToWorldPoint(fingerScreenPosition);
            worldPoint.z = 0;
            return worldPoint;
        }

        public static List<Entity> GetEntities(Vector3 worldPoint)
        {
            List<Entity> worldEntities = new List<Entity>();
            // A zero direction makes the 2D raycast a point query: every collider containing the
            // point is hit.
            RaycastHit2D[] hits = Physics2D.RaycastAll(worldPoint, Vector2.zero);

            for (int i = 0; i < hits.Length; i++)
            {
                GameObject gameObjectHit = hits[i].collider.gameObject;

                // Colliders with no entity link, or with a link that holds no entity, are skipped.
                if (gameObjectHit.GetEntityLink() != null && gameObjectHit.GetEntityLink().entity != null)
                {
                    Entity entityHit = gameObjectHit.GetEntityLink().entity;
                    worldEntities.Add(entityHit);
                }
            }

            return worldEntities;
        }

        //get flying seed over worldPosition
        public static Entity GetFloatingObject(Vector3 worldPosition)
        {
            List<Entity> worldEntities = GetEntities(worldPosition);

            foreach (Entity entity in worldEntities)
            {
                if (entity.hasFlyingSeed)
                {
                    return entity;
                }
            }

            return null;
        }
        //get tile over worldPosition
        public static Entity GetTile(Vector3 worldPosition)
        {
            List<Entity> worldEntities = GetEntities(worldPosition);

            foreach (Entity entity in worldEntities)
            {
                if (entity.hasTile)
                {
                    return entity;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the item in the grid cell of the tile under the point. The result is null both
        /// when no tile is hit and when the cell is empty.
        /// </summary>
        public static Entity GetItem(Vector3 position)
        {
            Entity tile = GetTile(position);

            if (tile == null)
                return null;

            Entity[,] items = tile.tile.gridEntity.grid.items;
            IntVector2 p = tile.tile.position;
            return items[p.x, p.y];
        }

        //get flying seed over finger
        public static Entity GetFloatingObject(LeanFinger finger)
        {
            Vector3 fingerWorldPosition = GetWorldPosition(finger);
            return GetFloatingObject(fingerWorldPosition);
        }
        public static Entity GetTile(LeanFinger finger)
        {
            Vector3 fingerWorldPosition = GetWorldPosition(finger);
            return GetTile(fingerWorldPosition);
        }
        public static Entity GetItem(LeanFinger finger)
        {
            Vector3 fingerWorldPosition = GetWorldPosition(finger);
            return GetItem(fingerWorldPosition);
        }
    }
}
