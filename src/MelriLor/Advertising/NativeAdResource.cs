using System;
using UnityEngine;
using MelriLor.Core;

namespace MelriLor.Advertising {
	/// <summary>
	/// A basic container class for a native ad image.
	/// </summary>
	[Serializable]
	public class NativeAdResource {
		/// <summary>
		/// Set only through serialization; the properties below expose them read-only.
		/// </summary>
		[SerializeField]
		private NativeAdSize m_size;
		[SerializeField]
		private Texture2D m_image;

		public NativeAdSize Size { get { return m_size; } }
		public Texture2D Image { get { return m_image; } }
	}
}
