// Stand-in for Unity's Rigidbody: velocity moves its object each frame unless kinematic.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}
}
