// Stand-in for Stan's Assets' GooglePlayConnection: connecting succeeds locally at once and raises the result and connected events.
using System;

public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public enum GP_ConnectionResultCode
{
	SUCCESS,
	SIGN_IN_REQUIRED,
	NETWORK_ERROR,
	INTERNAL_ERROR
}

public class GooglePlayConnectionResult
{
	public GP_ConnectionResultCode code;

	public GooglePlayConnectionResult(GP_ConnectionResultCode resultCode)
	{
		code = resultCode;
	}

	public bool IsSuccess
	{
		get { return code == GP_ConnectionResultCode.SUCCESS; }
	}
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static event Action ActionPlayerConnected;
	public static event Action ActionPlayerDisconnected;

	private static GPConnectionState s_state = GPConnectionState.STATE_DISCONNECTED;

	static GooglePlayConnection()
	{
		UnityEngine.EngineHost.OnReset += delegate
		{
			s_state = GPConnectionState.STATE_DISCONNECTED;
			ActionConnectionResultReceived = null;
			ActionPlayerConnected = null;
			ActionPlayerDisconnected = null;
		};
	}

	public static GPConnectionState State
	{
		get { return s_state; }
	}

	/// <summary>
	/// Unlike the real sign-in, which answers later, this sets the state to connected and raises
	/// both events before returning, so handlers subscribed after Connect miss them, and a second
	/// call raises nothing.
	/// </summary>
	public void Connect()
	{
		if (s_state == GPConnectionState.STATE_CONNECTED || s_state == GPConnectionState.STATE_CONNECTING)
		{
			return;
		}
		s_state = GPConnectionState.STATE_CONNECTING;
		Console.WriteLine("[GooglePlay] signed in (local)");
		s_state = GPConnectionState.STATE_CONNECTED;
		if (ActionConnectionResultReceived != null)
		{
			ActionConnectionResultReceived(new GooglePlayConnectionResult(GP_ConnectionResultCode.SUCCESS));
		}
		if (ActionPlayerConnected != null)
		{
			ActionPlayerConnected();
		}
	}
}
