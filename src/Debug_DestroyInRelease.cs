using UnityEngine;

public class Debug_DestroyInRelease : MonoBehaviour
{
	/// <summary>
	/// In a release build, hides the object before Destroy, which takes effect at frame end, so it
	/// never renders; editor and development builds keep it.
	/// </summary>
	void Awake()
	{
		if (gameObject != null && !Debug.isDebugBuild)
		{
			gameObject.SetActive(false);

			Destroy(gameObject);
		}
	}
}
