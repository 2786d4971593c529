// Stand-in for the parts of Unity's player loop that belong to input, physics and animation: hooked into the host's frame.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class EngineHooks
	{
#pragma warning disable CA2255
		[ModuleInitializer]
		internal static void Install()
		{
			EngineHost.BeforeUpdate += () =>
			{
				Input.BeginFrame();
				Physics.Simulate();
			};
			EngineHost.AfterLateUpdate += Animation.AdvanceAll;
			EngineHost.OnReset += () =>
			{
				Input.Clear();
				Physics.Clear();
				Animation.Clear();
			};
		}
#pragma warning restore CA2255

		// An engine message to every script on one object (OnTriggerEnter, OnMouseDown, ...).
		internal static void Send(GameObject target, string message, object arg)
		{
			if (target == null)
			{
				return;
			}
			foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
			{
				if (arg == null)
				{
					EngineHost.SendMessageTo(behaviour, message);
				}
				else
				{
					EngineHost.SendMessageTo(behaviour, message, arg);
				}
			}
		}
	}
}
