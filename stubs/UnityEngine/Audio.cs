// Stand-in for Unity's AudioListener and AudioClip: the listener is a switch, a clip is a named sound with a length.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
	}

	public class AudioClip : Object
	{
		[SerializeField] float m_length;

		public float length { get { return m_length; } set { m_length = value; } }
	}
}
