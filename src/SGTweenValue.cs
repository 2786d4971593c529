/*
 * Tweens a float between from and to, storing each sample in value and passing it to an optional
 * callback.
 */
using UnityEngine;

public class SGTweenValue : UITweener
{
	public delegate void OnUpdateCallback(float value=0.0f);
	
	public float from;
	public float to = 1;
	
	float m_currentValue;
	public OnUpdateCallback m_onUpdateCallback;


	public void SetOnUpdate(OnUpdateCallback onUpdateCallback)
	{
		m_onUpdateCallback = onUpdateCallback;
	}

	protected override void Start ()
	{
		base.Start();
		m_currentValue = 0f;
	}

	public float value
	{
		get
		{
			return m_currentValue;
		}
		
		set
		{
			m_currentValue = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) 
	{ 
		// With from 0, to 10 and factor 0.25, the value is 2.5.
		value = Mathf.Lerp(from, to, factor); 
		
		if(m_onUpdateCallback != null)
		{
			m_onUpdateCallback(value); 
		}
	}
	
	static public SGTweenValue Begin (GameObject go, float from, float to, float duration)
	{
		SGTweenValue comp = UITweener.Begin<SGTweenValue>(go, duration);
		comp.from = from;
		comp.to = to;

		// A zero or negative duration jumps straight to the end value, calls the callback once
		// with to, and disables the tween.
		if(duration <= 0.0f)
		{
			comp.Sample(1, true);
			comp.enabled = false;
		}
		return comp;
	}

	public override void SetStartToCurrentValue() { from = value; }
	public override void SetEndToCurrentValue() { to = value; }
}
