/*
 * Declares a scene type that adds nothing to SGScene.
 */
using UnityEngine;

public class UIScreen_BlockScreen : SGScene 
{
}
