/*
 * Looks up the project's physics layer indices by name once and turns an index into a single-bit
 * mask for physics queries.
 */
using UnityEngine;

namespace Fallen
{
	public static class Layer
	{
		/// <summary>
		/// A static constructor runs once, on first use of Layer. Layer names not set up in the
		/// project come back as -1.
		/// </summary>
		static Layer()
		{
			Default = LayerMask.NameToLayer("Default");
			IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
			HitBox = LayerMask.NameToLayer("Hit Box");
			HitTarget = LayerMask.NameToLayer("Hit Target");
			Item = LayerMask.NameToLayer("Item");
		}

		public static int Default { get; private set; }

		public static int IgnoreRaycast { get; private set; }

		public static int HitBox { get; private set; }

		public static int HitTarget { get; private set; }

		public static int Item { get; private set; }

		public static int GetMask(int layer)
		{
			// For example, layer 8 gives 1 << 8 = 256.
			return 1 << layer;
		}
	}
}
