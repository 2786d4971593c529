/*
 * Sets the global-loaded flag before the base Awake runs, so the base sees it set.
 */
using UnityEngine;

public class GlobalScene : SGScene
{
    // ----------
    #region Unity Events

    void Awake()
    {
        SGScene.s_globalLoaded = true;

        base.Awake();
    }

    #endregion
}
