/*
 * Declares a screen type with only UIScreen's inherited behaviour.
 */
using UnityEngine;

public class UIScreen_GameTitle : UIScreen 
{
}
