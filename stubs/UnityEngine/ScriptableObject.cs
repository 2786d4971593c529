// Stand-in for Unity's ScriptableObject: data assets created with CreateInstance.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject() { EngineHost.RegisterAsset(this); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)NewInstance(type);
			EngineHost.SendEngineMessage(so, "Awake");
			EngineHost.SendEngineMessage(so, "OnEnable");
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(string className)
		{
			Type t = EngineHost.FindType(className);
			return t != null ? CreateInstance(t) : null;
		}
	}
}
