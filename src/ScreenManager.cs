using UnityEngine;

/// <summary>
/// Shows one screen at a time, but for the unlock screen, which shows over the screen that is up.
/// The pause menu stops the run's time; the HUD and the main menu run it again. Any screen object
/// may be left unset.
/// </summary>
public class ScreenManager : Singleton<ScreenManager>
{
	public enum Menus
	{
		MainMenu,
		Menu,
		HUD,
		EndScreen,
		UnlockLevelScreen
	}

	public GameObject _mainMenu;
	public GameObject _menu;
	public GameObject _hud;
	public GameObject _endScreen;
	public GameObject _unlockLevelScreen;

	public TextMesh _message;

	public void Switching(Menus menu)
	{
		Debug.Log("ScreenManager: switching to " + menu);
		if (menu == Menus.UnlockLevelScreen)
		{
			SetScreen(_unlockLevelScreen, true);
			return;
		}

		SetScreen(_mainMenu, menu == Menus.MainMenu);
		SetScreen(_menu, menu == Menus.Menu);
		SetScreen(_hud, menu == Menus.HUD);
		SetScreen(_endScreen, menu == Menus.EndScreen);
		SetScreen(_unlockLevelScreen, menu == Menus.UnlockLevelScreen);

		if (menu == Menus.Menu)
		{
			Time.timeScale = 0f;
		}
		else if (menu == Menus.HUD || menu == Menus.MainMenu)
		{
			Time.timeScale = 1f;
		}
	}

	void SetScreen(GameObject screen, bool show)
	{
		if (screen != null)
		{
			screen.SetActive(show);
		}
	}

	public void UnPauseGame()
	{
		Time.timeScale = 1f;
	}

	public void HideShowMainMenu()
	{
		if (_mainMenu != null)
		{
			_mainMenu.SetActive(!_mainMenu.activeSelf);
		}
	}

	/// <summary>
	/// Shows text on _message for the given seconds of run time (a paused run keeps it shown).
	/// </summary>
	public void Message(string text, float seconds)
	{
		Debug.Log("ScreenManager: message " + text);
		if (_message != null)
		{
			_message.text = text;
			_message.gameObject.SetActive(true);
			Invoke("HideMessage", seconds);
		}
	}

	void HideMessage()
	{
		_message.gameObject.SetActive(false);
	}
}
