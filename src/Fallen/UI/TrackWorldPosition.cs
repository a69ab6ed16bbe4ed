/*
 * Keeps a UI element over a world object. Each frame it projects the object's position through a
 * camera and converts the viewport point to coordinates relative to the canvas centre.
 */
using UnityEngine;

namespace Fallen.UI
{
	public class TrackWorldPosition : MonoBehaviour
	{
		public RectTransform SelfRectTransform;
		public RectTransform CanvasTransform;
		public Camera TrackCamera;
		public Transform WorldTransform;
		public Vector2 Offset;

		public void Awake()
		{
			if(!this.SelfRectTransform) this.SelfRectTransform = this.GetComponent<RectTransform>();
			if(!this.TrackCamera) this.TrackCamera = Camera.main;
			// Without a target or a canvas the component disables itself, so Update never runs
			// with them missing.
			if (!this.WorldTransform || !this.CanvasTransform) enabled = false;
		}

		public void Update()
		{
			var pos = this.TrackCamera.WorldToViewportPoint(this.WorldTransform.position);

			// Viewport 0..1 maps to minus half to plus half of the canvas size; on a 1920x1080
			// canvas, viewport (0.75, 0.5) gives (480, 0).
			var screenPos = new Vector2(
				pos.x * this.CanvasTransform.sizeDelta.x - this.CanvasTransform.sizeDelta.x * 0.5f,
				pos.y * this.CanvasTransform.sizeDelta.y - this.CanvasTransform.sizeDelta.y * 0.5f);

			this.SelfRectTransform.anchoredPosition = screenPos + this.Offset;
		}
	}
}
