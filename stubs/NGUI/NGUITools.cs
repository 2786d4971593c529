// Stand-in for NGUI's NGUITools: activation, adding children from prefabs, the UI sound volume.
using UnityEngine;

public static class NGUITools
{
	static float s_soundVolume = 1f;

	public static float soundVolume
	{
		get { return s_soundVolume; }
		set { s_soundVolume = Mathf.Clamp01(value); }
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	// A copy of the prefab under parent, at its origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// The first enabled camera that draws the layer.
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in Camera.allCameras)
			if (cam != null && cam.enabled && (cam.cullingMask & mask) != 0)
				return cam;
		return null;
	}
}
