using UnityEngine;

/// <summary>
/// A scene with its own camera.
/// </summary>
public class GameScene : SGScene
{
    /// <summary>
    /// Scene camera.
    /// </summary>
    [SerializeField]
    protected Camera m_camera;
	
    /// <summary>
    /// Called when the scene is about to be shown.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        // Enable audio for current scene camera
        AudioListener audioListener = m_camera.GetComponent<AudioListener>();
        // The camera may carry no AudioListener, in which case showing the scene leaves audio
        // untouched.
        if (audioListener != null)
        {
            audioListener.enabled = true;
        }
    }

    /// <summary>
    /// Called when the scene is about to be hidden.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();

        // Disable audio for camera
        AudioListener audioListener = m_camera.GetComponent<AudioListener>();
        // Disabling on hide keeps only the visible scene's camera listening when several scenes
        // stay loaded.
        if (audioListener != null)
        {
            audioListener.enabled = false;
        }
    }
}
