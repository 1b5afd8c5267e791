using UnityEngine;

// global settings script that stores gameplay options
public class SettingsScript : MonoBehaviour
{
	public static bool teleportLocator;
	public static bool easyMode;
	public static bool aimAssist;
	public static float gameTimer;
	public static bool playingOnPhone;

	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);

		// With a Settings object every assist starts on, unlike PlayerScript's fallback defaults.
		easyMode = true;
		teleportLocator = true;
		aimAssist = true;

		playingOnPhone = true;
	}

	// Start is called before the first frame update
	void Start()
    {
		gameTimer = 0;
	}

    // Update is called once per frame
    void Update()
    {
		// Seconds since Start or StartButton. PlayerScript allows damage flashes only after 3.
		gameTimer += Time.deltaTime;
    }
}
