/*
 * Declares the simple popup type, adding nothing to Popup_Base.
 */
using UnityEngine;

public class Popup_Simple : Popup_Base
{
}
