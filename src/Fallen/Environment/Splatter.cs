/*
 * Fades a splatter sprite in from fully transparent to opaque over one second using unscaled time.
 * It also provides the static tween it uses.
 */
using System.Collections;
using UnityEngine;

namespace Fallen.Environment
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class Splatter : MonoBehaviour
	{
		public SpriteRenderer SelfSpriteRenderer;

		public void Awake()
		{
			// Set alpha to 0
			SelfSpriteRenderer = GetComponent<SpriteRenderer>();
			
			var color = SelfSpriteRenderer.color;
			color.a = 0;
			SelfSpriteRenderer.color = color;
		}

		public void Start()
		{
			StartCoroutine(AlphaTween(SelfSpriteRenderer, 1.0f, 1.0f, false));
		}

		/// <summary>
		/// The tween lerps alpha from the sprite's current value toward the target, based on the
		/// fraction of fadeTime that has passed, clamped to 0..1. The scaled flag picks game time
		/// over real time. For example, with a fade from 0 to 1 over 1s, 0.25s in gives an alpha of
		/// 0.25. It loops once per frame until the alpha is about equal to the target.
		/// </summary>
		public static IEnumerator AlphaTween(SpriteRenderer sprite, float alpha, float fadeTime, bool scaled) {
			var start = scaled ? Time.time : Time.unscaledTime;
			var colorToSet = sprite.color;
			var initialAlpha = colorToSet.a;
			while (!Mathf.Approximately(sprite.color.a, alpha))
			{
				var now = scaled ? Time.time : Time.unscaledTime;
				var elapsed = now - start;
				var normalisedTime = Mathf.Clamp(elapsed / fadeTime, 0f, 1f);
				colorToSet.a = Mathf.Lerp(initialAlpha, alpha, normalisedTime);
				sprite.color = colorToSet;
				yield return null;
			}

			yield return true;
		}
	}
}
