/*
 * Holds two constant strings naming shooting animations, with no behaviour.
 */
using UnityEngine;

public class PlayerAnimations
{
	public const string ANIM_SHOOT = "Shooting";
    public const string ANIM_WEAPON_SHOOT = "Bow_Shooting";
}
