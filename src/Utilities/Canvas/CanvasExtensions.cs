/*
 * Converts between world positions and positions in a canvas's RectTransform space, whose origin
 * is the canvas centre. Both directions go through the camera's viewport and default to
 * Camera.main.
 */
using UnityEngine;


public static class CanvasExtensions
{

    public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 worldPosition, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }

        var viewportPosition = camera.WorldToViewportPoint(worldPosition);
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        // Scales the 0..1 viewport position by the canvas size, then shifts it by half the size.
        // On an 800-wide canvas, viewport x 0.75 gives 600 - 400 = 200.
        float x = viewportPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f; // convert to canvas pos
        float y = viewportPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f;
        return new Vector2(x, y);
    }

    public static Vector2 CanvasToWorld(this Canvas canvas, Vector2 canvasPosition, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }

        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        // Reverses that mapping: canvas x 200 on an 800-wide canvas gives (200 + 400) / 800 =
        // 0.75.
        float viewportX = (canvasPosition.x + canvasRect.sizeDelta.x * 0.5f) / canvasRect.sizeDelta.x;
        float viewportY = (canvasPosition.y + canvasRect.sizeDelta.y * 0.5f) / canvasRect.sizeDelta.y;

        // A viewport z of 0 means zero distance from the camera, and only the x and y of the
        // resulting world point are returned.
        Vector3 worldPos = camera.ViewportToWorldPoint(new Vector3(viewportX, viewportY, 0));

        return worldPos;
    }
}
