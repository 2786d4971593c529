/*
 * Describes one save profile: player name, player level, a timestamp and the name of that
 * profile's game save file. The named constructor stamps the current time and derives the file
 * name from the name and that time. Save and Load put each field under a caller-given tag prefix,
 * so several profiles can sit in one save file under different tags. Delete removes the profile's
 * game save file and blanks the fields.
 */
using System;


public class GameDataProfile {
    private string m_playerName = string.Empty;
    private string m_gameSaveFileName = string.Empty;
    private int m_playerLevel = 1;
    private DateTime m_timeStamp = DateTime.MinValue;

    public GameDataProfile() {
    }

    public GameDataProfile( string playerName ) {
        m_playerName = playerName;
        m_timeStamp = DateTime.Now;

        // Must follow the timestamp assignment, because GenerateFileName formats m_timeStamp.
        m_gameSaveFileName = GenerateFileName();
    }

    public void Save( SGSaveFile saveFile, string tag ) {
        // Every save refreshes the timestamp to now. The file name keeps the time of creation.
        m_timeStamp = DateTime.Now;

        saveFile.Write(tag + ".PlayerName", m_playerName);
        saveFile.Write(tag + ".PlayerLevel", m_playerLevel);
        saveFile.WriteDateTime(tag + ".TimeStamp", m_timeStamp);
        saveFile.Write(tag + ".SaveFileName", m_gameSaveFileName);
    }

    public void Load( SGSaveFile saveFile, string tag ) {
        m_playerName = saveFile.Read(tag + ".PlayerName", m_playerName);
        m_playerLevel = saveFile.Read(tag + ".PlayerLevel", m_playerLevel);
        m_timeStamp = saveFile.ReadDateTime(tag + ".TimeStamp", m_timeStamp);
        m_gameSaveFileName = saveFile.Read(tag + ".SaveFileName", m_gameSaveFileName);
    }

    [Obsolete("This function is no longer used in Save Data Version 2")]
    public void Load( GameDataSaveProfile saveData ) {
        m_playerName = saveData.PlayerName;
        m_gameSaveFileName = saveData.SaveFileName;
        m_playerLevel = saveData.PlayerLevel;
        m_timeStamp = saveData.TimeStamp;
    }

    /// <summary>
    /// Afterwards the name and file name are null and the level is 0, so saving this profile again
    /// would write those values.
    /// </summary>
    public void Delete() {
        SGSaveFile saveFile = new SGSaveFile(m_gameSaveFileName);

        saveFile.Delete();

        saveFile = null;
        m_gameSaveFileName = null;
        m_playerName = null;
        m_playerLevel = 0;
        m_timeStamp = DateTime.MinValue;
    }

    public DateTime GetTimeStamp() {
        return m_timeStamp;
    }

    public void SetPlayerLevel( int playerLevel ) {
        m_playerLevel = playerLevel;
    }

    public int GetPlayerLevel() {
        return m_playerLevel;
    }

    public string GetPlayerName() {
        return m_playerName;
    }

    public string GetSaveFileName() {
        return m_gameSaveFileName;
    }

    private string GenerateFileName() {
        // The name, an underscore and the creation time to the second. Two profiles with the same
        // name created within the same second get the same file name.
        return m_playerName + "_" + m_timeStamp.ToString( "dd-MM-yy_HH-mm-ss" );
    }
}
