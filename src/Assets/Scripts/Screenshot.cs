/*
 * Captures a share image of the bought part of the farm. Take shows the screenshot canvas and
 * refreshes tile visuals, then builds a child camera copied from the main one without the UI
 * layer. It frames that camera on the horizontal span of bought tiles and renders into a render
 * texture, which is copied into a Texture2D shown in a share popup. Afterwards it hides the canvas
 * and destroys the camera and render texture. The Texture2D and its sprite outlive Take because
 * the popup and share action use them. isTakingScreenshot is true only during Take, while tile
 * visuals update.
 */
using UnityEngine;
using System;

using BrataRen.Farmest;
using BrataRen.Framework.Services.AudioService;

using Entitas;

public class Screenshot : MonoBehaviour {
    static Screenshot instance;
    [HideInInspector] public bool isTakingScreenshot;

    RenderTexture renderTexture;
    Camera cam;
    Canvas canvas;

    void Awake() {
        instance = this;
    }

    public static Screenshot Instance() {
        return instance;
    }

    public void Take() {
        canvas = transform.Find("Canvas").GetComponent<Canvas>();
        UpdateGame(true);

        SetupCam();
        SetupTexture();

        RenderScreenshot();

        UpdateGame(false);
        Cleanup();
    }   

    void CanvasBugWorkaround() {
        //screenshot button doesn't hide for some reason without this
        canvas.renderMode = RenderMode.WorldSpace;
        canvas.worldCamera = cam;
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
    }

    void SetupTexture() {
        int width = Camera.main.pixelWidth;
        // Height keeps the main view's world height against the picture width. With a 1080-pixel
        // main width, orthographicSize 10 and a 40-unit picture, height is 1080 * 20 / 40 = 540.
        // SetupCam set a size of 40 / 1080 * 1920 / 2 ≈ 35.56 for a 1920-high screen, and the
        // rescale below gives 35.56 * 540 / 1920 = 10.
        int height = Mathf.RoundToInt(width * (Camera.main.orthographicSize * 2 / GetPictureRect().width));
        // When the computed height exceeds the screen, it is capped at the screen and the main
        // camera's size is reused, so the rescale below leaves that size unchanged.
        if (height > Camera.main.pixelHeight) {
            height = Camera.main.pixelHeight;
            cam.orthographicSize = Camera.main.orthographicSize;
        }
        renderTexture = new RenderTexture(width, height, 24);
        cam.orthographicSize = cam.orthographicSize * ((float)height / (float)Camera.main.pixelHeight);

        cam.targetTexture = renderTexture;
    }

    /// <summary>
    /// Starts from the grid's middle tile and finds the leftmost and rightmost bought tiles.
    /// Returns a Rect whose x is the midpoint of their world x positions. Its width is the board
    /// width for their column span plus one margin column per side; for example, columns 3 to 6
    /// give 4 + 2 = 6 columns. Only x and width are read by the callers here.
    /// </summary>
    Rect GetPictureRect() {
        Entity leftTile, rightTile;
        IntVector2 middleGridPos = ConfigUtils.config.grid.gridSize / 2;

        leftTile = Pools.sharedInstance.game.grid.tiles[middleGridPos.x, middleGridPos.y];
        rightTile = leftTile;

        var tiles = Pools.sharedInstance.game.GetGroup(GameMatcher.Tile);

        foreach(Entity tile in tiles.GetEntities()) {
            if (tile.tile.data.isBought == false)
                continue;
            if (tile.tile.position.x <= leftTile.tile.data.position.x)
                leftTile = tile;
            if (tile.tile.position.x >= rightTile.tile.data.position.x)
                rightTile = tile;  
        }

        var modifiedConfig = Pools.sharedInstance.game.gridEntity.gridConfig.ShallowCopy();
        modifiedConfig.gridSize.x = (rightTile.tile.position.x - leftTile.tile.position.x) + 1;
        modifiedConfig.gridSize.x += 2;
        float pictureWidth = GridUtils.GetBoardWidth(modifiedConfig);

        var leftPos = leftTile.position.value.x;
        var rightPos = rightTile.position.value.x;
        var middlePos = (leftPos + rightPos) / 2;

        return new Rect(middlePos, 0, pictureWidth, 0);
    }

    void RenderScreenshot() {
        CanvasBugWorkaround();
        cam.Render();

        // The previously active render texture is saved and restored, so ReadPixels reads the
        // capture without leaving it active for later rendering.
        RenderTexture tmp = RenderTexture.active;

        RenderTexture.active = renderTexture;
        Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);

        texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        texture.Apply();

        RenderTexture.active = tmp;

        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, renderTexture.width, renderTexture.height), Vector2.zero, 100);
        Action onShare = () => {
            ((IAudio)GameServices.GetAudioService()).PlayEffect("uitap", 1f, 1f, false);
            NativeShare.ShareImage(texture);
            AnalyticsUtils.SendUIEvent("share_screenshot", "screenshotshare_menu");
        };
        UiUtils.ShowScreenshotSharePopup(sprite, onShare);
    }

    void SetupCam() {
        if (transform.Find("Camera") == null) {
            GameObject camObj = new GameObject("Camera");
            camObj.transform.SetParent(transform);

            cam = camObj.AddComponent<Camera>();
            cam.CopyFrom(Camera.main);
            cam.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
        }

        Rect pictureRect = GetPictureRect();
        Vector3 pos = cam.transform.position;
        pos.x = pictureRect.x;
        cam.transform.position = pos;
        float size = (GetPictureRect().size.x / Camera.main.pixelWidth * Camera.main.pixelHeight) / 2;
        cam.orthographicSize = size;
    }

    void Cleanup() {
        Destroy(cam.gameObject);
        Destroy(renderTexture);
    }

    void UpdateGame(bool _isTakingScreenshot) {
        isTakingScreenshot = _isTakingScreenshot;
        canvas.gameObject.SetActive(_isTakingScreenshot);
        GridUtils.UpdateAllTileVisuals();
    }
}
