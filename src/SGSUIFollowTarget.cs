/*
 * Places a UI element over a world target each frame with smoothing, and destroys itself once the
 * target or the UI camera is gone.
 */
using UnityEngine;

public class SGSUIFollowTarget : UIFollowTarget 
{
	private Vector3 velocity;

	void Update () 
	{
		if (target && uiCamera != null)
		{
			Vector3 worldPos = gameCamera.WorldToViewportPoint(target.position);

			// Visible means strictly inside the viewport and in front of the camera; an
			// orthographic camera accepts any depth.
			int isVisible = ((gameCamera.isOrthoGraphic || worldPos.z > 0.0f) &&
								worldPos.x > 0.0f && worldPos.x < 1.0f && worldPos.y > 0.0f && worldPos.y < 1.0f) ? 1 : 0;
			bool visible = isVisible == 1;

			if (visible || !disableIfInvisible)
			{
				worldPos = uiCamera.ViewportToWorldPoint(worldPos);
				worldPos = mTrans.parent.InverseTransformPoint(worldPos);
				worldPos.z = 0f;
				// The blend factor exceeds 1 at frame times above 10 ms, and Lerp clamps it, so at
				// 60 fps the element snaps straight to the target.
				mTrans.localPosition = Vector3.Lerp(mTrans.localPosition, worldPos, Time.deltaTime * 100.0f);
			}

			// Child toggles and onChange fire only when visibility changes, not every frame.
			if (mIsVisible != isVisible)
			{
				mIsVisible = isVisible;
				
				if (disableIfInvisible)
				{
					for (int i = 0, imax = mTrans.childCount; i < imax; ++i)
						NGUITools.SetActive(mTrans.GetChild(i).gameObject, visible);
				}
				
				if (onChange != null)
					onChange(visible);
			}
		}
		else 
		{
			Destroy(gameObject);
		}
	}
}
