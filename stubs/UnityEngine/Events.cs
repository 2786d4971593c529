// Stand-in for Unity's UnityEvent: a list of listeners invoked in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[System.Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> m_listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { m_listeners.Add(call); }
		public void RemoveListener(UnityAction call) { m_listeners.Remove(call); }
		public void RemoveAllListeners() { m_listeners.Clear(); }
		public void Invoke() { foreach (UnityAction a in m_listeners.ToArray()) a(); }
	}
}
