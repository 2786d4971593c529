/*
 * Abstract base for achievements that holds an achievement definition and supplies do-nothing
 * save, load, progress and completion hooks. Subclasses override only what they need. IsCompleted
 * reports false unless a subclass overrides it.
 */
using UnityEngine;

public abstract class SGAchievement
{
    protected SGAchievementDefinition m_definition;
    public SGAchievement(SGAchievementDefinition definition)
    {
        m_definition = definition;
    }

    public virtual void Save(SGSaveFile saveFile)
    {
    }

    public virtual void Load(SGSaveFile saveFile)
    {
    }

    public virtual void IncrementProgress(int count = 1)
    {
    }

    public virtual void IncrementProgress(int count, float elapsedTime)
    {
    }

    public virtual void MarkCompleted()
    {
    }

    public virtual bool IsCompleted()
    {
        return false;
    }

    public SGAchievementDefinition GetDefinition()
    {
        return m_definition;
    }
}
