// Stand-in for Stan's Assets' ImmersiveMode: there is no Android system bar here, so it prints the request.
using System;

public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
	public void EnableImmersiveMode()
	{
		Console.WriteLine("[ImmersiveMode] immersive mode enabled");
	}
}
