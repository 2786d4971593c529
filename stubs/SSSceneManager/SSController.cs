// Stand-in for the SS scene manager's SSController: the script on a scene's root that the manager shows and hides.
using UnityEngine;

public class SSController : MonoBehaviour
{
    // Set by the manager each time the scene is shown; OnDeactive is read again when the scene is hidden.
    public SSCallBackDelegate OnActive { get; set; }
    public SSCallBackDelegate OnDeactive { get; set; }

    public virtual void Awake()
    {
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDisable()
    {
    }

    // Called with the data each time the scene is shown or reset.
    public virtual void OnSet(object data)
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnHide()
    {
    }

    public virtual void OnKeyBack()
    {
    }
}
