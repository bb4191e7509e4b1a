// Stand-in for UnityEngine.LayerMask over the project's fixed layer table.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		static readonly string[] s_layers = new string[32];

		static LayerMask()
		{
			s_layers[0] = "Default";
			s_layers[1] = "TransparentFX";
			s_layers[2] = "Ignore Raycast";
			s_layers[4] = "Water";
			s_layers[5] = "UI";
			s_layers[8] = "Ship";
			s_layers[9] = "ShipTriggerRegion";
			s_layers[10] = "Obstacle";
			s_layers[11] = "PickUp";
			s_layers[12] = "Magnet";
			s_layers[13] = "Sky";
		}

		[SerializeField] int m_Bits;

		public int value { get { return m_Bits; } set { m_Bits = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Bits; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Bits = intVal; return m; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(s_layers, layerName); }

		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? (s_layers[layer] ?? "") : ""; }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
