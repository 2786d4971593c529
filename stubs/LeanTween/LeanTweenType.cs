// Stand-in for LeanTween's LeanTweenType: the easing curves the game asks for.
public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeShake
}
