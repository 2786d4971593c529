/// <summary>
/// Another name for the scene manager's UI queries (IsScreenActive, IsAnyPopUpActive,
/// IsLoadingScreenActive).
/// </summary>
public class UIActions
{
    public static SGSceneManager GetInstance()
    {
        return SGSceneManager.GetInstance();
    }
}
