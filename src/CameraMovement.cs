/*
 * Pans the camera from drag gestures. It subscribes to the gesture events in OnEnable and
 * unsubscribes in OnDisable, and it can be paused through SetEnabled.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour {

    [SerializeField]
    private Rect bound;

    [SerializeField]
    private float m_speed = 1f;

    [SerializeField]
    private float m_maxHeight = 10;

    private bool m_isMoving;
	private bool m_isEnabled = true;

	void OnEnable()
	{
        IT_Gesture.onDraggingE += OnDragging;
		IT_Gesture.onDraggingEndE += OnDraggingEnd;
		m_isMoving = false;
	}
	
	void OnDisable()
	{
		IT_Gesture.onDraggingE -= OnDragging;
		IT_Gesture.onDraggingEndE -= OnDraggingEnd;
	}

    void OnDragging(DragInfo dragInfo)
    {
		if (!m_isEnabled)
		{
			return;
		}

        Vector2 dragDelta = dragInfo.delta;
        // Moves in local space, opposite to the finger, so the scene appears to follow the drag.
        transform.Translate(-dragDelta.x * m_speed, -dragDelta.y * m_speed, 0);

        // Clamps world X to the rect's x range and world Z to its y range, and pins the height at
        // m_maxHeight.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, bound.xMin, bound.xMax), m_maxHeight, Mathf.Clamp(transform.position.z, bound.yMin, bound.yMax));
        m_isMoving = true;
    }

    void OnDraggingEnd(DragInfo dragInfo)
    {       
        // IsMoving reads true from the first drag update until the drag ends.
        m_isMoving = false;
    }

    public void SetEnabled(bool isEnabled)
    {
        m_isEnabled = isEnabled;
    }
    
    public bool IsEnabled()
    {
        return m_isEnabled;
    }

    public bool IsMoving()
    {
        return m_isMoving;
    }
}
