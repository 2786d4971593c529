/*
 * Plain holder for the fields read by GameDataProfile's obsolete Load overload.
 */
using System;

public class GameDataSaveProfile 
{
	public DateTime TimeStamp = default(DateTime);
	public string PlayerName = string.Empty;
	public string SaveFileName = string.Empty;
	public int PlayerLevel = 1;
}
