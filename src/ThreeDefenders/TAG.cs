/*
 * Collects the game's Unity tag names as static string fields so code can refer to them by name.
 */
using UnityEngine;

namespace ThreeDefenders
{
	public class TAG
	{
		public static string CASTLE = "Castle";
		public static string PLAYER = "Player";
		public static string PROJECTILE = "Projectile";
        public static string ENEMY = "Enemy";
        public static string WEAPON = "Weapon";
        public static string SPAWN_POINT = "SpawnPoint";
	}
}
