// Stand-in for NGUI HUD Text's UIFollowTarget: keeps a UI object over a 3D target's place on screen and hides its children
// while the target is off screen.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public delegate void OnVisibilityChange(bool isVisible);

	public OnVisibilityChange onChange;
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public bool disableIfInvisible = true;

	protected Transform mTrans;
	// -1 until the first check, then 1 visible or 0 not.
	protected int mIsVisible = -1;

	void Awake()
	{
		mTrans = transform;
	}

	void Start()
	{
		if (target == null)
			return;
		if (gameCamera == null)
			gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
		if (uiCamera == null)
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
	}

	void Update()
	{
		if (target == null || gameCamera == null || uiCamera == null)
			return;
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
		int isVisible = ((gameCamera.orthographic || pos.z > 0f) && pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f) ? 1 : 0;
		bool visible = isVisible == 1;

		if (visible || !disableIfInvisible)
		{
			pos = uiCamera.ViewportToWorldPoint(pos);
			if (mTrans.parent != null)
				pos = mTrans.parent.InverseTransformPoint(pos);
			pos.z = 0f;
			mTrans.localPosition = pos;
		}

		if (mIsVisible != isVisible)
		{
			mIsVisible = isVisible;
			if (disableIfInvisible)
				for (int i = 0; i < mTrans.childCount; i++)
					NGUITools.SetActive(mTrans.GetChild(i).gameObject, visible);
			if (onChange != null)
				onChange(visible);
		}
	}
}
