// Stand-in for NGUI's UIRect: the base of everything on the UI that has an alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
