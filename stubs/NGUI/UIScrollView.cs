// Stand-in for NGUI's UIScrollView: a panel whose content is moved by scrolling; ResetPosition scrolls back to the start.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	bool mHasStart;
	Vector3 mStartPosition;

	void Awake()
	{
		RememberStart();
	}

	void RememberStart()
	{
		if (mHasStart)
			return;
		mHasStart = true;
		mStartPosition = transform.localPosition;
	}

	public void ResetPosition()
	{
		RememberStart();
		transform.localPosition = mStartPosition;
	}
}
