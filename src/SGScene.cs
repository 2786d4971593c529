/*
 * Base screen controller that loads the shared Scene_Global additively only once and routes Close
 * to the scene manager. It does this through a static flag shared by every SGScene subclass.
 */
using UnityEngine;

public class SGScene : SSController
{
	protected static bool s_globalLoaded = false;

	public override void Awake()
	{
		if(!s_globalLoaded)
		{
			Application.LoadLevelAdditive("Scene_Global");
			s_globalLoaded = true;
		}

		base.Awake();
	}

	public override void OnEnable()
	{
		base.OnEnable();
	}

	public override void OnDisable()
	{
		base.OnDisable();
	}

	public override void OnShow()
	{
		base.OnShow();
	}

	/// <summary>
	/// Empty, so the back key does nothing on these scenes unless a subclass overrides it.
	/// </summary>
	public override void OnKeyBack()
	{
	}

	public virtual void Close()
	{
		SGSceneManager.GetInstance().Close();
	}

	public static void SetGlobalSceneLoaded()
	{
		s_globalLoaded = true;
	}

	public static bool IsGlobalSceneLoaded()
	{
		return s_globalLoaded;
	}


}
