// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds (scaled time), WaitForEndOfFrame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_root;
		internal string m_methodName;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done, m_waitEndOfFrame;
		int m_resumeFrame;
		double m_resumeTime;
		Coroutine m_waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator root) { m_owner = owner; m_root = root; m_stack.Push(root); }

		internal void Stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
		}

		internal bool Ready
		{
			get
			{
				if (m_done || m_waitEndOfFrame) return false;
				if (m_waitFor != null) { if (!m_waitFor.m_done) return false; m_waitFor = null; return true; }
				return Time.frameCount >= m_resumeFrame && Time.s_time >= m_resumeTime - 1e-6;
			}
		}

		// Runs until the next yield that waits.
		internal void Run()
		{
			m_waitEndOfFrame = false;
			while (!m_done)
			{
				IEnumerator top = m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { EngineHost.Report(e); Stop(); return; }
				if (m_done) return;
				if (!moved)
				{
					m_stack.Pop();
					if (m_stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				m_resumeFrame = Time.frameCount + 1; m_resumeTime = 0;
				if (y is IEnumerator inner) { m_stack.Push(inner); continue; }
				if (y is Coroutine c) { if (c.m_done) continue; m_waitFor = c; return; }
				if (y is WaitForSeconds w) { m_resumeTime = Time.s_time + w.m_seconds; return; }
				if (y is WaitForEndOfFrame) { m_waitEndOfFrame = true; return; }
				// Any other yielded value resumes next frame here, as null does; Unity waits on
				// some engine types, such as an AsyncOperation, until they finish.
				return;
			}
		}
	}
}
