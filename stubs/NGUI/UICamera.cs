// Stand-in for NGUI's UICamera: sits on a UI camera; eventReceiverMask says which layers take input.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public LayerMask eventReceiverMask = -1;
}
