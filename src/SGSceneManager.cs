/*
 * Extends the base scene manager with screen navigation, popups, dialogs, a loading screen and a
 * bottom menu, and routes UI input by layer. Before each change, ChangeLayer points the UI
 * camera's event mask at the single layer that should receive input. Moves between screens record
 * where each screen was entered from, so GoBackToPreviousScreen can return there. Flags track the
 * loading screen, the menu, and a popup that has been requested but may not be on the stack yet.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SGSceneManager : SSSceneManager
{
	/// <summary>
	/// Member names must match Unity layer names exactly, because ChangeLayer looks layers up by
	/// ToString().
	/// </summary>
	protected enum ELayerMask
	{
		UI = 0,
		Popup,
		LoadingScreen,
		Dialog
	};

	[SerializeField]
	protected UICamera m_uiCamera; 

	/// <summary>
	/// Maps a screen ID to the screen it was last entered from; a later visit from elsewhere
	/// overwrites the entry.
	/// </summary>
	private Dictionary<string, string> m_backScreenIDs = new Dictionary<string, string>();

	private string m_currentScreenID;
	private bool m_isLoadingScreenActive = false;
	private bool m_isMainMenuActive = false;
	/// <summary>
	/// Set by ShowPopup and ShowDialog so that IsAnyPopUpActive reports true even while
	/// m_StackPopUp is empty.
	/// </summary>
	private bool m_isPopUpAboutToOpen = false;


	void Awake() 
	{
		base.Awake();

		m_currentScreenID = m_FirstSceneName;

		ChangeLayer(ELayerMask.UI);
		m_isLoadingScreenActive = false;
	}
	
	#region Screens full screens, each screen animates on or off itself

	public void GoToScreen(string screenID, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		// While a loading screen is up, input stays on its layer, so the screen underneath cannot
		// be touched.
		if(!m_isLoadingScreenActive) 
		{
			ChangeLayer(ELayerMask.UI);
		}
		else
		{
			ChangeLayer(ELayerMask.LoadingScreen);
		}

		// Re-entering the current screen resets it in place and returns early, leaving the back
		// entry and m_isPopUpAboutToOpen untouched.
		if(m_currentScreenID == screenID)
		{
			Reset(data, onActive, onDeactive);
			return;
		}
		else
		{
			SetBackScreen(screenID, m_currentScreenID);
			Screen(screenID, data, onActive, onDeactive);
			
			m_currentScreenID = screenID;
		}

		m_isPopUpAboutToOpen = false;
	}

	public void GoBackToPreviousScreen(object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null) 
	{		
		if(!m_isLoadingScreenActive) 
		{
			ChangeLayer(ELayerMask.UI);
		}
		else
		{
			ChangeLayer(ELayerMask.LoadingScreen);
		}

		if(m_currentScreenID != null)
		{
			// Example: going A to B to C records C→B and B→A. Going back twice then visits B, then
			// A, and going back leaves the map itself unchanged.
			string backScreenID = GetBackScreen(m_currentScreenID);
			
			if(backScreenID != null)
			{
				Screen(backScreenID, data, onActive, onDeactive); 
				m_currentScreenID = backScreenID;
			}
		}
	}

	#endregion

	#region Popups. PopUps are generally things which are overlaid ontop of the back playscreen
	public void ShowPopup(string popUpID, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		ChangeLayer(ELayerMask.Popup);
		PopUp(popUpID, data, onActive, onDeactive);

		m_isPopUpAboutToOpen = true;
	}

	public void ClosePopup(NoParamCallback callback = null) 
	{
		ClosePopup(callback, false);
	}

	public void ClosePopup(bool isImmediate)
	{
		ClosePopup(null, isImmediate);
	}
	
	public void ClosePopup(NoParamCallback callback, bool isImmediate) 
	{		
		// The count is taken before Close, so 2 or more means another popup remains under the one
		// closing, and input stays on the Popup layer.
		if(m_StackPopUp.Count >= 2)
		{
	  		ChangeLayer(ELayerMask.Popup);
		}
		else // No popups left on the stack, so reset layer back to UI on close:
		{
			ChangeLayer(ELayerMask.UI);
		}

		Close(isImmediate, callback);

		m_isPopUpAboutToOpen = false;
	}
	#endregion
	
	#region Dialogs. Dialogs are generally things which are overlaid ontop of popups or the back playscreen
	public void ShowDialog(string popUpID, object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		ChangeLayer(ELayerMask.Dialog);
		PopUp(popUpID, data, onActive, onDeactive);

		m_isPopUpAboutToOpen = true;
	}
	
	public void CloseDialog(NoParamCallback callback = null) 
	{		
		// Closing a dialog follows the same rule and returns input to the Popup layer, not the
		// Dialog layer, while something is still stacked.
		if(m_StackPopUp.Count >= 2)
		{
			ChangeLayer(ELayerMask.Popup);
		}
		else // No popups left on the stack, so reset layer back to UI on close:
		{
			ChangeLayer(ELayerMask.UI);
		}

		Close(false, callback);

		m_isPopUpAboutToOpen = false;
	}
	#endregion
	
	#region Loading screens. Loading screens only open and close via function calls
	public void ShowLoadingScreen(NoParamCallback callback = null)
	{
		ChangeLayer(ELayerMask.LoadingScreen);
		m_isLoadingScreenActive = true;
		ShowLoading(0.5f, 0.0f, callback);

		GameData gameData = GameData.GetInstance();
		if(gameData.CanShowInterstitials())
		{
			SGAdvertising.Interstitials.Load();
		}
	}
	
	public void HideLoadingScreen()
	{
		m_isLoadingScreenActive = false;
		HideLoading();

		ChangeLayer(ELayerMask.UI);
	}
	
	public bool IsLoadingScreenActive()
	{
		return m_isLoadingScreenActive;
	}
	#endregion

	#region Main menu.  The MainMenu (bottom bar) is a special UI element that can activate/deactive at anytime, and which Screens sit on top of
	public void LoadMenu(string sceneID)
	{
		// Skipped while the manager is inactive, leaving the menu flag unchanged.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		base.LoadMenu(sceneID);
		m_isMainMenuActive = true;
	}
	
	public void ShowMenu()
	{
		base.ShowMenu();
		m_isMainMenuActive = true;
	}
	
	public void HideMenu()
	{
		base.HideMenu();
		m_isMainMenuActive = false;
	}
	
	public bool IsMainMenuActive()
	{
		return m_isMainMenuActive;
	}
	#endregion

	#region Utility functions for checking which scenes are active and getting specific instances of screens / popups
	public bool IsPopUpActive(string popUpID)
	{
		bool isPopUpActive = false;
		
		if(m_StackPopUp != null)
		{
			isPopUpActive = m_StackPopUp.Contains(popUpID);
		}
		
		return isPopUpActive;
	}
	
	public bool IsAnyPopUpActive()
	{
		return (m_StackPopUp.Count > 0) || m_isPopUpAboutToOpen;
	}

	public bool IsScreenActive(string screenName)
	{
		bool isScreenActive = false;
		
		if(m_CurrentStackScreen != null)
		{
			isScreenActive = m_CurrentStackScreen.Contains(screenName);
		}

		return isScreenActive;
	}
	
	public string GetBackScreen(string screen)
	{
		string backScreen;
		
		if (m_backScreenIDs.TryGetValue(screen, out backScreen))
		{
			return backScreen;
		}
		
		return null;
	}
	
	public void SetBackScreen(string screenID, string backScreenID)
	{
		m_backScreenIDs[screenID] = backScreenID;
	}
	
	public SGScene GetCurrentScreen() 
	{	
		return GetScreen(m_currentScreenID);
	} 
	
	public SGScene GetScreen(string sceneID)
	{
		// Found by GameObject name, so the root object must be named after its scene ID. Returns
		// null when no such object exists or it has no SGScene.
		GameObject screenObject = GameObject.Find(sceneID);
		
		if(screenObject != null)
		{
			return screenObject.GetComponent<SGScene>();
		}

		return null;
	}

	public string GetCurrentScreenID()
	{
		return m_currentScreenID;
	}
	#endregion

	private void ChangeLayer(ELayerMask layerMask)
	{
		m_uiCamera.eventReceiverMask = LayerMask.GetMask(layerMask.ToString());
	}

	public static new SGSceneManager GetInstance()
	{
		// Null when the base singleton is not an SGSceneManager.
		return SSSceneManager.m_Instance as SGSceneManager;
	}
}
