// Stand-in for Stan's Assets' SPFacebook: no Facebook here; it holds the app-request event, which nothing raises.
using System;
using System.Collections.Generic;

public class FB_AppRequestResult
{
	public bool IsSucceeded;
	public string ReuqestId;
	public List<string> Recipients = new List<string>();
}

public class SPFacebook : SA_Singleton<SPFacebook>
{
	public static event Action<FB_AppRequestResult> OnAppRequestCompleteAction;

	static SPFacebook()
	{
		UnityEngine.EngineHost.OnReset += delegate { OnAppRequestCompleteAction = null; };
	}
}
