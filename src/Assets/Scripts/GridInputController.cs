using BrataRen.Framework.Services.AudioService;
using Entitas;
using Lean;
using UnityEngine;
using System.Diagnostics;
using UnityEngine.EventSystems;


namespace BrataRen.Farmest{
    public class GridInputController : MonoBehaviour{

        private Entity selectedEntity;
        private Entity selectedTileEntity = null;
        private Vector3 dragStartPosition;

        private bool isStartedOverUI=false;

        private float cameraStartPositionX;

        private bool dragging;

        private Pool gamePool;

        private bool didActionOnTapDown = false;

        void Start()
        {
            gamePool = Pools.sharedInstance.game;
            LeanTouch.OnSoloDrag += OnSoloDrag;
        }

        public void OnSoloDrag(Vector2 pixels)
        {
            if(gamePool.inputStatus.status.Equals("gridSelecting"))
            {
                if(ConfigUtils.config.tutorials[3].isCompleted && selectedEntity==null && !isStartedOverUI)
                {
                    Camera.main.transform.position = new Vector3(Mathf.Clamp(Camera.main.transform.position.x-(pixels.x/(Screen.width/15)), -11, 11), 0, -10);
                    if(Mathf.Abs(Camera.main.transform.position.x-cameraStartPositionX)>0.16f)
                    {
                        DeSelectTileEntity();
                    }
                }
            }
        }
        void Update()
        {
            if(gamePool.inputStatus.status.Equals("gridSelecting"))
            {
                #if UNITY_EDITOR
                    DetectMouse();
                #endif

                #if UNITY_IOS || UNITY_ANDROID
                    DetectTouch();
                #endif

            }
        }
        
        [Conditional("UNITY_EDITOR")]
        void DetectMouse()
        {
             if (Input.GetMouseButtonDown(0))
            {
                isStartedOverUI = EventSystem.current.IsPointerOverGameObject();
            }

            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            worldPoint.z = 0;
            
            if(!EventSystem.current.IsPointerOverGameObject() || !ConfigUtils.config.tutorials[3].isCompleted)
            {
                if (Input.GetMouseButtonDown(0)) 
                {
                    OnTapDown(worldPoint);
                    dragStartPosition = worldPoint;
                }   
            }

            if (Input.GetMouseButton(0))
            {
                if (DragThreshold(worldPoint) || dragging)
                {
                    dragging = true;
                    OnTap(worldPoint + new Vector3(0, 0.75f, 0));               
                }
            }
            
            if (Input.GetMouseButtonUp(0))
            {
                if (dragging)
                {
                    dragging = false;
                    OnTapUp(worldPoint + new Vector3(0, 0.75f, 0));
                }
                else
                { 
                    if(selectedEntity!=null)
                    {
                        if(ConfigUtils.config.tutorials[3].isCompleted)
                        {
                            if (selectedEntity.hasCrop || selectedEntity.hasUnidentifiedCrop)
                            {
                                UiUtils.Crop.EnableItemInfoPanel(selectedEntity);
                            }
                            else if (selectedEntity.hasBuilding)
                            {
                                UiUtils.Building.EnableBuildingPanel(selectedEntity);
                            }
                        }
                        selectedEntity = null;
                    }
                    else if (!isStartedOverUI)
                    {
                        OnTapUp(worldPoint);
                    }
                }
            }
        }

 
        [Conditional("UNITY_IOS")]
        [Conditional("UNITY_ANDROID")]
        void DetectTouch()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if(Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    isStartedOverUI = EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId);
                }

                Vector3 worldPoint = Camera.main.ScreenToWorldPoint((Vector3) Input.GetTouch(i).position);
                worldPoint.z = 0;

                if(!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId) || !ConfigUtils.config.tutorials[3].isCompleted)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began) 
                    {
                        OnTapDown(worldPoint);
                        dragStartPosition = worldPoint;
                    }   
                }
                
                if (Input.GetTouch(i).phase == TouchPhase.Moved || Input.GetTouch(i).phase == TouchPhase.Stationary)
                {
                    if (DragThreshold(worldPoint) || dragging)
                    {
                        dragging = true;
                        OnTap(worldPoint + new Vector3(0, 0.75f, 0));
                    }
                }

                if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
                {
                    if (dragging)
                    {
                        dragging = false;
                        OnTapUp(worldPoint + new Vector3(0, 0.75f, 0));
                    }
                    else
                    { 
                        if(selectedEntity!=null)
                        {
                            if(ConfigUtils.config.tutorials[3].isCompleted)
                            {
                                if (selectedEntity.hasCrop || selectedEntity.hasUnidentifiedCrop)
                                {
                                    UiUtils.Crop.EnableItemInfoPanel(selectedEntity);
                                }
                                else if (selectedEntity.hasBuilding)
                                {
                                    UiUtils.Building.EnableBuildingPanel(selectedEntity);
                                }
                            }
                            
                        }
                        else if (!isStartedOverUI)
                        {
                            OnTapUp(worldPoint);
                        }
                    }

                    selectedEntity = null;
                }
            }
        }

        bool DragThreshold(Vector3 currentPosition)
        {
            if (Vector3.Distance(currentPosition, dragStartPosition) >= 0.16f)
            {
                if(!dragging)
                {
                    if (selectedEntity != null && selectedEntity.hasCrop)
                    {
                        GameServices.GetAudioService().PlayEffect("cropuprooted", 1f, 1f, false);
                    } 
                    else if (selectedEntity != null && selectedEntity.hasBuilding)
                    {
                        GameServices.GetAudioService().PlayEffect("building_pickedup", 1f, 1f, false);
                    }
                }
                return true;
            }
            return false;
        }

        void OnTapDown(Vector3 position)
        {
            didActionOnTapDown = false;
            cameraStartPositionX = Camera.main.transform.position.x;
            
            Entity entity = GetEntity(position);

            if (entity == null)
            {
                return;
            }

            if (entity.hasFlyingSeed) 
            {
                ActivateFlyingSeed(entity);
                didActionOnTapDown = true;
                DeSelectTileEntity();
            }
            else if (entity.hasTile)
            {
                Entity[,] items = entity.tile.gridEntity.grid.items;
                IntVector2 position2d = entity.tile.position;

                selectedEntity = items[position2d.x, position2d.y];
            }
        }

        void OnTap(Vector3 position)
        {
            if (didActionOnTapDown)
            {
                return;
            }

            if (selectedEntity != null)
            {
                DeSelectTileEntity();

                float cameraX = Camera.main.transform.position.x;
                float cameraSize = Camera.main.orthographicSize;

                if (position.x>cameraX + (((cameraSize*Screen.width)/Screen.height)-1.5f))
                {
                    float newPosition = Mathf.Clamp(cameraX + 0.2f, -11, 11);
                    Camera.main.transform.position = new Vector3(newPosition, 0, -10);
                }
                else if (position.x < cameraX - (((cameraSize * Screen.width) / Screen.height) - 1.5f))
                {
                    float newPosition = Mathf.Clamp(cameraX - 0.2f, -11, 11);
                    Camera.main.transform.position = new Vector3(newPosition, 0, -10);

                }


                selectedEntity.view.controller.gameObject.transform.position = position;
                if (!selectedEntity.isSelected)
                {
                    selectedEntity.IsSelected(true);
                }
            }
        }

        void OnTapUp(Vector3 worldPoint)
        {
            if (didActionOnTapDown)
            {
                return;
            }

            if (selectedEntity == null)
            {
                BuyTile(worldPoint);
                return;
            }
            
            Entity tileEntity = GetTargetTile(worldPoint);

            selectedEntity.IsSelected(false);

            Entity initialGrid = selectedEntity.gridElement.gridEntity;
            IntVector2 initialOrigin = selectedEntity.gridElement.origin;
        
            if (tileEntity != null && tileEntity.hasTile && tileEntity.tile.data.isBought)
            {
                if(!ConfigUtils.config.tutorials[0].isCompleted)
                {
                    selectedEntity.AddPlacement(initialGrid, initialOrigin);
                }
                else if(!ConfigUtils.config.tutorials[1].isCompleted)
                {
                    IntVector2 gridSize  = Pools.sharedInstance.game.gridEntity.gridConfig.gridSize;
                    if(tileEntity.tile.position.Equals(new IntVector2(gridSize.x/2, gridSize.y/2)) || tileEntity.tile.position.Equals(new IntVector2(gridSize.x/2 + 1, gridSize.y/2 - 1)))
                    {
                        selectedEntity.AddPlacement(tileEntity.tile.gridEntity, tileEntity.tile.position);
                    }
                    else
                    {
                        selectedEntity.AddPlacement(initialGrid, initialOrigin);
                    }
                }
                else
                {
                    selectedEntity.AddPlacement(tileEntity.tile.gridEntity, tileEntity.tile.position);
                }
            }
            else
            {
                selectedEntity.AddPlacement(initialGrid, initialOrigin);
            }
            selectedEntity = null;
        }

        Entity GetTargetTile(Vector3 worldPoint)
        {
            if (selectedEntity == null)
            {
                return null;
            }

            Entity gridEntity = selectedEntity.gridElement.gridEntity;
            IntVector2 origin = selectedEntity.gridElement.origin;
            IntVector2 size = selectedEntity.gridElement.size;

            var center = GridUtils.GetLocalCenterOfNodes(gridEntity.gridConfig, origin, size);
            var localGrid = GridUtils.GetLocalGridPosition(gridEntity.gridConfig, origin);

            Vector3 offset = center - localGrid;

            Vector3 newLookingPoint = worldPoint - offset;

            if (GetEntity(newLookingPoint) != null)
            {
                return GetEntity(newLookingPoint);
            }

            return null;
        }
        
        Entity GetEntity (Vector3 worldPoint) {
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

        void BuyTile(Vector3 worldPoint)
        {
            if (ConfigUtils.config.tutorials[3].isCompleted)
            {
                if (Mathf.Abs(Camera.main.transform.position.x-cameraStartPositionX)<0.16f)
                {
                    Entity startTile = GetEntity(dragStartPosition);
                    Entity targetTile = GetEntity(worldPoint);
                    if (targetTile != null && startTile != null && startTile.hasTile && targetTile.hasTile && targetTile.tile.position.Equals(startTile.tile.position))
                    {    
                        if (selectedTileEntity == null)
                        {
                            selectedTileEntity = targetTile;
                            targetTile.tile.data.isSelected = true;
                            targetTile.view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();
                        }
                        else
                        {
                            if (selectedTileEntity.tile.position.Equals(targetTile.tile.position))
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
        }

        void DeSelectTileEntity()
        {
            if (selectedTileEntity!=null)
            {
                selectedTileEntity.tile.data.isSelected = false;
                selectedTileEntity.view.controller.gameObject.GetComponent<TileViewController>().UpdateVisual();
                selectedTileEntity = null;
            }
        }

        void ActivateFlyingSeed(Entity flyingSeedE)
        {
            if (!ConfigUtils.config.tutorials[3].isCompleted)
            {
                return;
            }
            
            Entity gridE = Pools.sharedInstance.game.gridEntity;
            if (gridE == null || !GridUtils.HasEmptyTile(gridE)) {
                return;
            }
            IntVector2 randomFreeTilePos = GridUtils.GetRandomEmptyTileFrom(gridE);
            UnidentifiedCropData cropData = CropUtils.CreateUnidentifiedCropData(1);
            Entity unidentifiedCropEntity = CropUtils.CreateUnidentifiedCropEntity(Pools.sharedInstance.game, randomFreeTilePos, cropData, false);
            
            SessionUtils.IncreaseLeavesCaught();
            
            float flyingSpeed = 30f; //Flying leaf speed

            float distance = (GridUtils.GetWorldGridPosition(gridE.gridConfig, randomFreeTilePos) - flyingSeedE.view.controller.gameObject.transform.position).magnitude;
            float destinationTime = distance/flyingSpeed;
            LeanTween.cancel(flyingSeedE.view.controller.gameObject);

            Vector3 from = flyingSeedE.view.controller.position;
            Vector3 to = GridUtils.GetWorldGridPosition(gridE.gridConfig, randomFreeTilePos);

            
            LTBezierPath bezPath = AnimationUtils.CreateBezierPath(from, to, Random.Range(0,2));


            LeanTween.move(flyingSeedE.view.controller.gameObject, bezPath, destinationTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
            {
                if (flyingSeedE != null)
                {
                    flyingSeedE.IsDestroy(true);
                }
                
                if (unidentifiedCropEntity != null && unidentifiedCropEntity.hasUnidentifiedCrop)
                {
                    unidentifiedCropEntity.unidentifiedCrop.isVisible = true;

                    if (unidentifiedCropEntity.hasView)
                    {
                        unidentifiedCropEntity.view.controller.gameObject.GetComponent<UnidentifiedCropViewController>().UpdateVisual();
                    }
                }
            });
            flyingSeedE.RemoveFlyingSeed();
        }

        void OnDestroy()
        {
            LeanTouch.OnSoloDrag -= OnSoloDrag;
        }

        void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                if (selectedEntity != null)
                {
                    if (selectedEntity.hasCrop || selectedEntity.hasBuilding)
                    {
                        Entity gridEntity = selectedEntity.gridElement.gridEntity;
                        IntVector2 origin = selectedEntity.gridElement.origin;
                        selectedEntity.IsSelected(false);
                        selectedEntity.AddPlacement(gridEntity, origin);
                        selectedEntity = null;
                        dragging = false;
                    }
                }
            }
        }
    }
}
