// Stand-in for Unity's Behaviour: the enabled flag and the Awake/OnEnable/OnDisable life cycle.
namespace UnityEngine
{
	/// <summary>
	/// Awake runs once on first activation; OnEnable and OnDisable fire only when m_onEnabled
	/// flips, from enabled or activation.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_awoken, m_onEnabled, m_started;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_destroyed || m_gameObject == null || !m_awoken || !m_gameObject.activeInHierarchy) return;
				if (value) DoEnable(); else DoDisable();
			}
		}
		public bool isActiveAndEnabled { get { return m_onEnabled; } }

		internal override void SetHierarchyActive(bool active)
		{
			if (active)
			{
				if (!m_awoken)
				{
					m_awoken = true;
					EngineHost.SendEngineMessage(this, "Awake");
				}
				if (m_enabled && !m_destroyed && m_gameObject.activeInHierarchy) DoEnable();
			}
			else
			{
				DoDisable();
				if (this is MonoBehaviour mb) mb.StopAllCoroutines();
			}
		}

		void DoEnable()
		{
			if (m_onEnabled) return;
			m_onEnabled = true;
			EngineHost.SendEngineMessage(this, "OnEnable");
		}

		internal void DoDisable()
		{
			if (!m_onEnabled) return;
			m_onEnabled = false;
			EngineHost.SendEngineMessage(this, "OnDisable");
		}
	}
}
