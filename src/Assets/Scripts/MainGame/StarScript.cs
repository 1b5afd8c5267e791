using UnityEngine;

public class StarScript : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer spriteRenderer;

	// enables or disables golden star icon for the tutorial
	void Start()
	{
		// The star shows when either easy mode or aim assist is on.
		if (SettingsScript.easyMode || SettingsScript.aimAssist)
		{
			spriteRenderer.enabled = true;
		}
		else
		{
			spriteRenderer.enabled = false;
		}
	}
}
