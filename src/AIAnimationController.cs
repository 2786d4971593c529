using UnityEngine;

/// <summary>
/// Plays an enemy's clips on its Animation by name. Each Is* check is true only while that clip is
/// playing, so it turns false when the clip ends (or when the clip is missing).
/// </summary>
public class AIAnimationController
{
    private Animation m_animation;
    private string m_idle;
    private string m_move;
    private string m_attackIn;
    private string m_attackOut;
    private string m_die;

    public AIAnimationController(Animation animation, string idle, string move, string attackIn, string attackOut, string die)
    {
        m_animation = animation;
        m_idle = idle;
        m_move = move;
        m_attackIn = attackIn;
        m_attackOut = attackOut;
        m_die = die;
    }

    public void PlayIdle()
    {
        Play(m_idle);
    }

    public bool IsIdle()
    {
        return IsPlaying(m_idle);
    }

    public void PlayMove()
    {
        Play(m_move);
    }

    public bool IsMoving()
    {
        return IsPlaying(m_move);
    }

    public void PlayAttackIn()
    {
        Play(m_attackIn);
    }

    public bool IsAttackingIn()
    {
        return IsPlaying(m_attackIn);
    }

    public void PlayAttackOut()
    {
        Play(m_attackOut);
    }

    public bool IsAttackingOut()
    {
        return IsPlaying(m_attackOut);
    }

    public void PlayDie()
    {
        Play(m_die);
    }

    public bool IsDying()
    {
        return IsPlaying(m_die);
    }

    public void StopAnimation()
    {
        if (m_animation != null)
        {
            m_animation.Stop();
        }
    }

    public Animation GetAnimation()
    {
        return m_animation;
    }

    private void Play(string clip)
    {
        if (m_animation != null)
        {
            m_animation.Play(clip);
        }
    }

    private bool IsPlaying(string clip)
    {
        return m_animation != null && m_animation.IsPlaying(clip);
    }
}
