// Stand-in for Input.Touches' IT_Gesture: the drag events. Nothing detects gestures here; the host raises them with Drag/DragEnd.
using UnityEngine;

public class IT_Gesture
{
	public delegate void DraggingHandler(DragInfo dragInfo);
	public delegate void DraggingEndHandler(DragInfo dragInfo);

	public static event DraggingHandler onDraggingE;
	public static event DraggingEndHandler onDraggingEndE;

	static bool s_dragging;
	static Vector2 s_pos;

	// One frame of a one-finger drag by delta screen pixels, starting at the screen centre.
	public static void Drag(Vector2 delta)
	{
		if (!s_dragging)
		{
			s_dragging = true;
			s_pos = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		}
		s_pos += delta;
		if (onDraggingE != null)
			onDraggingE(new DragInfo(s_pos, delta));
	}

	// The finger lifts: ends the current drag.
	public static void DragEnd()
	{
		s_dragging = false;
		if (onDraggingEndE != null)
			onDraggingEndE(new DragInfo(s_pos, Vector2.zero));
	}
}
