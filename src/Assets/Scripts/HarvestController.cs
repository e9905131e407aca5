/*
 * While the pool's input status is "harvester", an indicator follows the mouse each frame, and any
 * crop or building on the tile under it is flagged for harvest. Releasing the button switches the
 * status back to "gridSelecting" and sends a harvest analytics event. In any other status the
 * indicator is hidden.
 */
using BrataRen.Framework.Services.AudioService;
using Entitas;
using UnityEngine;

namespace BrataRen.Farmest
{
    
    public class HarvestController : MonoBehaviour 
    {
        public GameObject indicator;

        Pool gamePool;

        void Start()
        {
            gamePool = Pools.sharedInstance.game;
        }

        void Update() {
             // This runs every frame, so dragging the pointer flags every crop or building it
             // passes over, not only the one under the release point.
             if (gamePool.inputStatus.status.Equals("harvester") )
            {
                Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                worldPoint.z = 0;

                indicator.transform.position = worldPoint;
                indicator.SetActive(true);
                Entity entity = GetItem(worldPoint);
                if (entity != null)
                {
                    if (entity.hasCrop || entity.hasBuilding)
                    {   
                        entity.IsHarvest(true);
                    }
                }

                // The status is checked only on release, so a drag can harvest many items before
                // the mode ends.
                if (Input.GetMouseButtonUp(0))
                {
                    gamePool.ReplaceInputStatus("gridSelecting");
                    AnalyticsUtils.SendHarvestEvent();
                }
            }
            else
            {
                indicator.SetActive(false);
            }
        }

        /// <summary>
        /// Turns a hit tile into the item stored at that tile's grid cell; it returns null when the
        /// hit is not a tile or the cell is empty.
        /// </summary>
        Entity GetItem(Vector3 worldPoint)
        {
            Entity tileEntity = GetEntity(worldPoint);
            if (tileEntity != null && tileEntity.hasTile)
            {
                IntVector2 position2d = tileEntity.tile.position;
                Entity[,] items = tileEntity.tile.gridEntity.grid.items;

                Entity item = items[position2d.x, position2d.y];
                if (item != null)
                {
                    return item;
                }
            }
            
            return null;
        }

        Entity GetEntity (Vector3 worldPoint) {
            // A raycast with a zero direction works as a point test at worldPoint; the first hit
            // with a linked entity is returned, in the order the hits come back.
            var hits = Physics2D.RaycastAll(worldPoint, Vector2.zero);
            for (int i = 0; i < hits.Length; i++)
            {
                GameObject go = hits[i].collider.gameObject;
                if (go.GetEntityLink() != null)
                {
                    if (go.GetEntityLink().entity != null)
                    {
                        Entity entity = go.GetEntityLink().entity;
                        if (entity!=null)
                        {
                            return entity;
                        }
                    }
                }
            }

            return null;
        }
    }
}
