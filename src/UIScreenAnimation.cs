/*
 * Plays an intro or outro clip on the object's legacy Animation component and reports when it
 * ends. PlayAnimIn and PlayAnimOut go through Play, which registers the clip and adds an Animation
 * component if there is none, stops current playback and starts the clip, then set the state that
 * Update polls each frame. When the clip has stopped, Update returns to Idle, clears the playing
 * flag and runs the finished callback given to SetOnFinished, once.
 */
using UnityEngine;

public class UIScreenAnimation : MonoBehaviour 
{
	public delegate void OnFinished();

	private enum EState
	{
		Idle,
		Show,
		Hide
	}

	[SerializeField]
	private AnimationClip m_animClipIn;

	[SerializeField]
	private AnimationClip m_animClipOut;

	private OnFinished m_onFinished;

	protected float m_TimeAtLastFrame;
	protected float m_TimeAtCurrentFrame;
	protected float m_DeltaTime;
	protected float m_AccumTime;
	protected AnimationState m_CurrState;
	protected bool m_IsPlaying;
	protected bool m_IsEndAnim;

	private EState m_state;


	private void OnEnable()
	{
		
	}
		
	public void Reset()
	{
		
	}

	private void Update()
	{
		switch(m_state)
		{
		case EState.Show:
			
			if(!animation.IsPlaying(m_animClipIn.name))
			{
				m_state = EState.Idle;
				m_IsEndAnim = true;
				m_IsPlaying = false;
				
				if(m_onFinished != null)
				{
					m_onFinished();
					// The callback is cleared after it runs, so each SetOnFinished yields at most
					// one call.
					m_onFinished = null;
				}
			}
			
			break;
		case EState.Hide:
		
			if(!animation.IsPlaying(m_animClipOut.name))
			{
				m_state = EState.Idle;
				m_IsEndAnim = true;
				m_IsPlaying = false;
				
				if(m_onFinished != null)
				{
					m_onFinished();
					m_onFinished = null;
				}
			}
		
			break;
		}
	}

	private void AnimationUpdate()
	{
		if (m_IsEndAnim == true) 
		{
			// Advances the state by hand from m_DeltaTime and clamps at the clip end: length 2,
			// accumulated 1.5, delta 0.7 gives 2, normalized time 1.
			m_CurrState.enabled = false;
			m_IsPlaying = false;
			return;
		}
		
		m_AccumTime += m_DeltaTime;
		
		if (m_AccumTime >= m_CurrState.length) 
		{
			m_AccumTime = m_CurrState.length;
			m_IsEndAnim = true;
			
			if(m_onFinished != null)
			{
				m_onFinished();
				m_onFinished = null;
			}
		}
		
		m_CurrState.normalizedTime = m_AccumTime / m_CurrState.length;
	}

	public void PlayAnimIn()
	{
		Play(m_animClipIn);
		m_state = EState.Show;
	}

	public void PlayAnimOut()
	{
		Play(m_animClipOut);
		m_state = EState.Hide;
	}

	public bool IsPlaying()
	{
		return m_IsPlaying;
	}

	public void SetOnFinished(OnFinished onFinished)
	{
		m_onFinished = onFinished;
	}
	
	private void Play(AnimationClip anim)
	{
		PlayPrepare(anim);
		// Stopping first cuts off any clip still running, such as the intro when the outro is
		// asked for.
		animation.Stop();
		PlayAnimation(anim.name);
	}
	
	private void PlayOnlyZeroFrame(AnimationClip anim)
	{
		PlayPrepare(anim);
		animation.Play();
		animation[anim.name].time = 0;
		animation.Sample();
	}
	
	private void PlayPrepare(AnimationClip anim)
	{
		if (anim == null)
		{
			return;
		}
		
		// The component is created on demand with auto-play off and always-animate culling.
		if (animation == null) 
		{
			gameObject.AddComponent<Animation>();
			animation.playAutomatically = false;
			animation.cullingType = AnimationCullingType.AlwaysAnimate;
		} 
		
		// A clip is added under its own name only once, so later lookups by name find it.
		if(animation.GetClip(anim.name) == null)
		{
			animation.AddClip(anim, anim.name);
		}
		
		animation.clip = anim;
	}
	
	private void PlayAnimation(string clip)
	{
		m_IsEndAnim = false;
		m_IsPlaying = true;
		animation.Play(clip);
	}
}
