// Stand-in for Unity's Camera: the main camera, and real orthographic/perspective conversions between world, viewport and screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		[SerializeField] float m_aspect = -1f;

		// The first enabled camera on an active object tagged MainCamera, else the first enabled one.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera cam in Live())
				{
					if (cam.gameObject.tag == "MainCamera")
					{
						return cam;
					}
					if (first == null)
					{
						first = cam;
					}
				}
				return first;
			}
		}

		public static Camera[] allCameras { get { return Live().ToArray(); } }

		static List<Camera> Live()
		{
			List<Camera> list = new List<Camera>();
			foreach (GameObject go in new List<GameObject>(EngineHost.AllGameObjects))
			{
				if (go == null || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Camera cam in go.GetComponents<Camera>())
				{
					if (cam.enabled)
					{
						list.Add(cam);
					}
				}
			}
			return list;
		}

		// Unity 4's name for orthographic.
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }

		public float aspect
		{
			get { return m_aspect > 0f ? m_aspect : (float)Screen.width / Screen.height; }
			set { m_aspect = value; }
		}

		// Half the view's width and height at a distance z in front of the camera.
		void HalfExtents(float z, out float halfW, out float halfH)
		{
			halfH = orthographic ? orthographicSize : z * (float)System.Math.Tan(fieldOfView * 0.5f * System.Math.PI / 180.0);
			halfW = halfH * aspect;
		}

		Vector3 ToLocal(Vector3 world)
		{
			Transform t = transform;
			return Quaternion.Inverse(t.rotation) * (world - t.position);
		}

		Vector3 ToWorld(Vector3 local)
		{
			Transform t = transform;
			return t.position + t.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = ToLocal(position);
			float halfW, halfH;
			HalfExtents(local.z, out halfW, out halfH);
			if (halfW == 0f || halfH == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3((local.x / halfW + 1f) * 0.5f, (local.y / halfH + 1f) * 0.5f, local.z);
		}

		// z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfW, halfH;
			HalfExtents(position.z, out halfW, out halfH);
			return ToWorld(new Vector3((position.x * 2f - 1f) * halfW, (position.y * 2f - 1f) * halfH, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		// Starts on the near plane: straight ahead for an orthographic camera, out from the eye for a perspective one.
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 onNear = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : onNear - transform.position;
			return new Ray(onNear, direction);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
