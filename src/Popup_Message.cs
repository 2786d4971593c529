/// <summary>
/// Shows a single-button Popup_Simple with the given title and message.
/// </summary>
public static class Popup_Message
{
    public static void PopupMessage(string title, string message)
    {
        Popup_Base.Title = title;
        Popup_Base.Message = message;
        Popup_Base.SingleButton = true;

        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }
}
