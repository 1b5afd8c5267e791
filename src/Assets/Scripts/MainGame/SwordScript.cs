using UnityEngine;
using UnityEngine.InputSystem;

public class SwordScript : MonoBehaviour
{
	[SerializeField]
	private InputAction playerAttack;

	[SerializeField]
	private float meleeCooldown;
	private float meleeTimer;
	[SerializeField]
	private float meleeExtendTime;
	[SerializeField]
	private float meleeExtendDistance;
	private bool extended;

	/// <summary>
	/// Static so ScoreScript can copy it each frame. Start zeroes it for every new run.
	/// </summary>
	public static int swordScore = 0;

	private bool attackButtonDown;

	// extends the sword when attack button pressed (and off cooldown) then returns it to normal after duration
	void Start()
	{
		playerAttack.Enable();
		meleeTimer = meleeCooldown;
		swordScore = 0;

		if (SettingsScript.playingOnPhone)
		{
			// Scales the serialized value once per Start, giving 1.25 × reach.
			meleeExtendDistance *= 1.25f; // increase reach
		}
	}

	void Update()
	{
		meleeTimer += Time.deltaTime;
		if ((playerAttack.ReadValue<float>() > 0 || attackButtonDown) && meleeTimer > meleeCooldown)
		{
			meleeTimer = 0;

			transform.localPosition += new Vector3(0, meleeExtendDistance, 0);
			extended = true;

			// A touch press is cleared only when an attack fires, so presses during cooldown stay
			// latched.
			attackButtonDown = false;
		}

		// Keep meleeExtendTime below meleeCooldown, because one retract undoes only one extension.
		if (meleeTimer > meleeExtendTime && extended)
		{
			transform.localPosition -= new Vector3(0, meleeExtendDistance, 0);
			extended = false;
		}
	}

	// score for hitting enemies (also does this mean you can designate special hittable weakspots ?)
	void OnTriggerEnter2D(Collider2D collision)
	{
		// Every weakspot entered scores one point, whichever enemy it belongs to.
		if (collision.gameObject.CompareTag("Enemy Weakspot"))
		{
			swordScore += 1;
		}
	}

	// callbacks for mobile buttons
	public void AttackButtonPressed()
	{
		attackButtonDown = true;
	}
}
