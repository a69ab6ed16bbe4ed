/*
 * One voiced line with speaker, portrait and a flag marking it queued.
 */
using System;
using UnityEngine;

namespace Fallen.UI
{
	[Serializable]
	public class WhisperData
	{
		public bool Sent;
		public string Speaker;
		public string Text;
		public AudioClip Clip;
        public Sprite Portrait;
	}
}
