// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget (UIRect) on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	// Kept for an object without a widget, so the value still reads back.
	float mValue = 1f;

	public float value
	{
		get
		{
			UIRect rect = GetComponent<UIRect>();
			return rect != null ? rect.alpha : mValue;
		}
		set
		{
			mValue = value;
			UIRect rect = GetComponent<UIRect>();
			if (rect != null)
				rect.alpha = value;
		}
	}

	public float alpha
	{
		get { return value; }
		set { this.value = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}
