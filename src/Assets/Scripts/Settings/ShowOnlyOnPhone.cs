using UnityEngine;
using UnityEngine.InputSystem;

// for hiding or showing UI stuff (build testing, etc) -- https://stackoverflow.com/questions/40533007/how-to-remove-ui-elements-on-web-gl-i-e-applications-with-no-build-target-support
public class ShowOnlyOnPhone : MonoBehaviour
{
	void Awake()
	{
		// Checked once in Awake. Later changes to playingOnPhone do not show the object again.
		gameObject.SetActive(SettingsScript.playingOnPhone);
	}
}
