using UnityEngine;

public class UIScript : MonoBehaviour
{
	[SerializeField]
	private UnityEngine.UI.Image teleportLocatorDisabled;

	[SerializeField]
	private UnityEngine.UI.Image easyModeDisabled;

	[SerializeField]
	private UnityEngine.UI.Image aimAssistDisabled;

	[SerializeField]
	private GameObject selectedButton;

	// check if input type is mouse or controller
	void Update()
	{
		if (UnityEngine.InputSystem.Gamepad.all.Count == 0)
		{
			UnityEngine.Cursor.visible = true;

			// Runs every frame without a gamepad, so mouse users never keep a highlighted button.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null); // turns off highlighted button
		}
		else
		{
			UnityEngine.Cursor.visible = false;

			// Reselects only when nothing is selected, so gamepad navigation is not overwritten
			// each frame.
			if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null) // highlights starting button
			{
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(selectedButton);
			}
		}
	}

	// starts the game
	public void StartButton()
	{
		// Resets the timer so PlayerScript's 3-second flash gate counts from this run.
		SettingsScript.gameTimer = 0f;
		UnityEngine.SceneManagement.SceneManager.LoadScene("MainGame");
	}

	// close game
	public void ExitButton()
	{
		Application.Quit();
	}

	// goes back to start menu
	public void RetryButton()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("StartMenu");
	}

	// changes teleport locator setting
	public void TeleportLocatorButton()
	{
		SettingsScript.teleportLocator = !SettingsScript.teleportLocator;

		// The overlay flips against its own visible state, so it must start in step with the
		// setting; Settings sets all three on.
		teleportLocatorDisabled.enabled = !teleportLocatorDisabled.isActiveAndEnabled;
	}

	// chaanges easymode settings
	public void EasyModeButton()
	{
		SettingsScript.easyMode = !SettingsScript.easyMode;

		easyModeDisabled.enabled = !easyModeDisabled.isActiveAndEnabled;
	}

	// changes aim assist game
	public void AimAssistButton()
	{
		SettingsScript.aimAssist = !SettingsScript.aimAssist;

		aimAssistDisabled.enabled = !aimAssistDisabled.isActiveAndEnabled;
	}
}
