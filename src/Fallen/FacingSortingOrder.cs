/*
 * Puts a renderer behind or in front of its parent sprite depending on the facing direction and
 * the handedness.
 */
using System;
using UnityEngine;

namespace Fallen
{
	public class FacingSortingOrder : MonoBehaviour
	{
		public Renderer Target;

		public bool RightHanded;
		
		public Facing Facing;
		
		public void Awake()
		{
			// Falls back to this object's own Renderer when none is assigned.
			Target = Target ? Target : GetComponent<Renderer>();
		}

		public void SetFacing(Facing facing)
		{
			// Up always sorts behind (-1) and Down in front (0). Right and Left swap with
			// RightHanded, so the held side is in front. Undefined leaves the order unchanged, and
			// any unknown value throws.
			switch (facing)
			{
				case Facing.Undefined:
				{
					break;
				}
				case Facing.Up:
				{
					Target.sortingOrder = -1;
					break;
				}
				case Facing.Right:
				{
					Target.sortingOrder = RightHanded ? -1 : 0;
					break;
				}
				case Facing.Down:
				{
					Target.sortingOrder = 0;
					break;
				}
				case Facing.Left:
				{
					Target.sortingOrder = RightHanded ? 0 : -1;
					break;
				}
				default:
					throw new ArgumentOutOfRangeException(nameof(facing), facing, null);
			}
		}
	}
}
