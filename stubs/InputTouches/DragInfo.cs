// Stand-in for Input.Touches' DragInfo: where a drag is and how far it moved this frame.
using UnityEngine;

public class DragInfo
{
	public Vector2 pos;
	public Vector2 delta;
	public int fingerCount = 1;
	public bool isMouse;

	public DragInfo(Vector2 pos, Vector2 delta)
	{
		this.pos = pos;
		this.delta = delta;
	}
}
