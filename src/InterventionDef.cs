/*
 * Asset holding the authored data for one intervention: its IDs, title, message list, popup ID,
 * screen side and delay, each exposed through a read-only getter.
 */
using System;
using UnityEngine;

/// <summary>
/// Intervention Definition Game Object Class.
/// </summary>
[Serializable]
public class InterventionDef : ScriptableObject
{
    // Screen Position
    public enum ScreenPosition
    {
        Left = 0,
        Right
    };

    [SerializeField]
    private string m_ID = null;
    [SerializeField]
    private string m_characterID = null;
    [SerializeField]
    private string m_title = null;
    [SerializeField]
    private string[] m_messages = null;
    [SerializeField]
    private string m_popupID = null;
    [SerializeField]
    private ScreenPosition m_screenPosition = ScreenPosition.Left;
    [SerializeField]
    private float m_delay = 0.0f;

    public string GetID()
    {
        return m_ID;
    }

    public string GetTitle()
    {
        return m_title;
    }

    public string CharacterID
    {
        get { return m_characterID; }
    }

    public string GetMessage()
    {
        // Returns the first message, or null when the list is empty.
        if (m_messages.Length > 0)
        {
            return m_messages[0];
        }
        return null;
    }

    public string GetMessage(int index)
    {
        // An index at or past the end gives an empty string rather than null; for example, index 3
        // of a three-message list returns empty.
        if (index >= m_messages.Length)
        {
            return string.Empty;
        }
        return m_messages[index];
    }

    public string[] GetMessages()
    {
        return m_messages;
    }

    public int GetMessagesCount()
    {
        return m_messages.Length;
    }

    public string GetPopupID()
    {
        return m_popupID;
    }

    public float GetDelay()
    {
        return m_delay;
    }

	public ScreenPosition GetScreenPosition()
	{
		return m_screenPosition;
	}
}
