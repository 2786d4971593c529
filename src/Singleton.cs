using UnityEngine;

/// <summary>
/// Base for scene singletons: the most recently awakened instance is the one returned.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T mInstance;

    protected virtual void Awake()
    {
        mInstance = this as T;
    }

    public static T GetInstance()
    {
        return mInstance;
    }
}
