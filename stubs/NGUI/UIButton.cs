// Stand-in for NGUI's UIButton: its click callbacks and whether it takes clicks.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	// The click that NGUI's camera sends to the button under a tap: runs onClick while enabled.
	public void OnClick()
	{
		if (enabled)
			EventDelegate.Execute(onClick);
	}
}
