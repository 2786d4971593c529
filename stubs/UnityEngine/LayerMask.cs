// Stand-in for Unity's LayerMask: layer names and masks (built-in names plus names the host registers).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_names = new string[32];
		static LayerMask()
		{
			s_names[0] = "Default"; s_names[1] = "TransparentFX"; s_names[2] = "Ignore Raycast"; s_names[4] = "Water"; s_names[5] = "UI";
			RegisterLayer("Popup"); RegisterLayer("LoadingScreen"); RegisterLayer("Dialog");
		}
		// Gives a name the first free user layer (8 and up) unless it already has one.
		public static int RegisterLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			int l = NameToLayer(name);
			if (l >= 0) return l;
			for (int i = 8; i < 32; i++)
				if (s_names[i] == null) { s_names[i] = name; return i; }
			return -1;
		}

		int m_mask;
		public int value { get { return m_mask; } set { m_mask = value; } }
		public static implicit operator int(LayerMask m) { return m.m_mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { m_mask = i }; }
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			for (int i = 0; i < 32; i++) if (s_names[i] == name) return i;
			return -1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_names[layer] ?? "" : ""; }
		public static int GetMask(params string[] names)
		{
			int m = 0;
			foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}
}
