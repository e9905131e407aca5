// Stands in for Unity's engine: Canvas, CanvasGroup, CanvasRenderer, CanvasScaler and GraphicRaycaster. As in Unity,
// a root Canvas in screen space lays its RectTransform over the screen every frame (over the camera's view for
// ScreenSpaceCamera), at the scale its CanvasScaler gives; the GraphicRaycaster finds its Graphics under a point.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        private Camera m_WorldCamera;
        private float m_ScaleFactor = 1f;
        /// <summary>
        /// Fixed here, while Unity's Canvas has a settable planeDistance, whose default is 100.
        /// </summary>
        private const float PlaneDistance = 100f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }

        private bool IsRootCanvas
        {
            get
            {
                Transform parent = transform.m_Parent;
                return parent == null || parent.GetComponentInParent<Canvas>() == null;
            }
        }

        // Run at the start of each frame and before each UI raycast.
        internal static void UpdateCanvases()
        {
            Component[] all = Engine.components.ToArray();
            foreach (Component c in all)
            {
                CanvasScaler scaler = c as CanvasScaler;
                if (scaler != null && scaler.enableCalled) scaler.Apply();
            }
            foreach (Component c in all)
            {
                Canvas canvas = c as Canvas;
                if (canvas != null && canvas.enableCalled && canvas.IsRootCanvas) canvas.Drive();
            }
        }

        private void Drive()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || m_RenderMode == RenderMode.WorldSpace) return;
            float s = m_ScaleFactor > 0f ? m_ScaleFactor : 1f;
            rt.m_SizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            Camera cam = m_RenderMode == RenderMode.ScreenSpaceCamera ? m_WorldCamera : null;
            if (cam == null)
            {
                rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
                rt.rotation = Quaternion.identity;
                rt.localScale = new Vector3(s, s, s);
            }
            else
            {
                // Here the scale always uses orthographicSize, as if the camera were orthographic,
                // while Unity also sizes the canvas for perspective cameras from their field of
                // view.
                float k = s * cam.orthographicSize * 2f / cam.pixelHeight;
                rt.position = cam.transform.position + cam.transform.rotation * Vector3.forward * PlaneDistance;
                rt.rotation = cam.transform.rotation;
                rt.localScale = new Vector3(k, k, k);
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;
        private bool m_BlocksRaycasts = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }

    public sealed class CanvasRenderer : Component
    {
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }

        // ScaleWithScreenSize matches the width to the reference resolution.
        internal void Apply()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null) return;
            // ConstantPixelSize is always 1 here, while Unity uses the scaler's own scaleFactor.
            // ScaleWithScreenSize always matches width; Unity blends width and height by
            // matchWidthOrHeight, whose default of 0 gives the same result.
            canvas.scaleFactor = m_UiScaleMode == ScaleMode.ConstantPixelSize ? 1f : Screen.width / m_ReferenceResolution.x;
        }
    }

    // Finds the canvas' enabled Graphics with raycastTarget whose rectangle holds the point (CanvasGroups with
    // blocksRaycasts off let it through); later ones in the hierarchy are drawn on top.
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null) return;
            Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
            if (canvas.renderMode == RenderMode.WorldSpace && cam == null) cam = Camera.main;
            Vector2 pos = eventData.position;
            Vector3 world = cam == null ? new Vector3(pos.x, pos.y, 0f) : cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f));
            Graphic[] graphics = canvas.GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                Graphic g = graphics[i];
                if (!g.raycastTarget || !g.enableCalled || BlockedByGroup(g.transform)) continue;
                Vector3 local = g.transform.InverseTransformPoint(world);
                if (!((RectTransform)g.transform).rect.Contains(new Vector2(local.x, local.y))) continue;
                RaycastResult result = new RaycastResult();
                result.gameObject = g.gameObject;
                result.module = this;
                result.depth = i;
                resultAppendList.Add(result);
            }
        }

        private static bool BlockedByGroup(Transform t)
        {
            // The walk always runs to the root here, while Unity stops at a CanvasGroup with
            // ignoreParentGroups set.
            for (Transform p = t; p != null; p = p.m_Parent)
            {
                CanvasGroup group = p.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts) return true;
            }
            return false;
        }
    }
}
