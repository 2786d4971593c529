// Stand-in for NGUI's UISlider: a progress bar that the user drags (the host sets its value).
public class UISlider : UIProgressBar
{
}
