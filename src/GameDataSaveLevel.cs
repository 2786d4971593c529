/*
 * Plain holder for a level's saved wave counts, current stage and camera position.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameDataSaveLevel 
{
	public Dictionary< string, int > LevelWaves = null;
	public string CurrentStage = null;
	public Vector3 CameraPosition = Vector3.zero;
}
