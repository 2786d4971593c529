using UnityEngine;

public class Debug_DestroyInRelease : MonoBehaviour
{
	/// <summary>
	/// Hides the object before Destroy, which takes effect at frame end, so it never renders.
	/// </summary>
	void Awake()
	{
		if (gameObject != null)
		{
			gameObject.SetActive(false);

			Destroy(gameObject);
		}
	}
}
