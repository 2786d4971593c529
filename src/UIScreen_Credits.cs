/*
 * A popup that replays its scrolling credits tween from the start each time it is set, and closes
 * itself on the back key.
 */
using UnityEngine;

public class UIScreen_Credits : UIScreen 
{
	[SerializeField]
	private TweenPosition m_creditsTweener;
	
	public override void OnSet(object data)
	{
		base.OnSet(data);
		
		if(m_creditsTweener != null)
		{
			m_creditsTweener.ResetToBeginning();
			m_creditsTweener.Play();
		}
	}
	
	public void GoBackToMainMenu()
	{
		SGSceneManager.GetInstance().ClosePopup(null);
	}
	
	public override void OnKeyBack()
	{
		GoBackToMainMenu();
	}
}
