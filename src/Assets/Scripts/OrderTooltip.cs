/*
 * Shows a tooltip over a chosen order. Show places it horizontally at a world x kept on screen and
 * enables it; Hide disables it.
 */
using UnityEngine;

namespace BrataRen.Farmest {
	public class OrderTooltip : MonoBehaviour {
		public Transform coinImage;
		public GameObject readyArrow;
		public GameObject notReadyArrow;

		public void Show(float x) {
			float leftEdgeScreenBoundInWorld = Camera.main.ScreenToWorldPoint (new Vector2 (0,0)).x;
			float rightEdgeScreenBoundInWorld = Camera.main.ScreenToWorldPoint (new Vector2 (Screen.width,0)).x;
			// The body stays 2.5 world units inside each edge, but the arrows clamp only to the
			// edges. Near an edge the arrows can still point at x when the body cannot.
			transform.position = new Vector3 (Mathf.Clamp(x, leftEdgeScreenBoundInWorld + 2.5f, rightEdgeScreenBoundInWorld - 2.5f), transform.position.y, transform.position.z);
			readyArrow.transform.position = new Vector3 (Mathf.Clamp(x, leftEdgeScreenBoundInWorld, rightEdgeScreenBoundInWorld), readyArrow.transform.position.y, readyArrow.transform.position.z);
			notReadyArrow.transform.position = new Vector3 (Mathf.Clamp(x, leftEdgeScreenBoundInWorld, rightEdgeScreenBoundInWorld), notReadyArrow.transform.position.y, notReadyArrow.transform.position.z);

			// Show it
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
