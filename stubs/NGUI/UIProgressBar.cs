// Stand-in for NGUI's UIProgressBar: a 0..1 value that runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	[SerializeField] protected float mValue = 1f;
	[SerializeField] protected float mAlpha = 1f;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value
	{
		get { return mValue; }
		set { Set(value, true); }
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public void Set(float val, bool notify)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val)
			return;
		mValue = val;
		if (notify)
		{
			UIProgressBar prev = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = prev;
			}
		}
	}

	// Refreshes the visuals from the value; there are none here, and no callback runs.
	public virtual void ForceUpdate()
	{
	}
}
