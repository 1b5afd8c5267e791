using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerScript : MonoBehaviour
{
	[SerializeField]
	private InputAction playerKeyboardMovement;

	[SerializeField]
	private InputAction playerGamepadMovementX;

	[SerializeField]
	private InputAction playerGamepadMovementY;

	[SerializeField]
	private InputAction playerGamepadLookX;

	[SerializeField]
	private InputAction playerGamepadLookY;

	[SerializeField]
	private InputAction playerTeleport;

	[SerializeField]
	private InputAction playerLongTeleport;

	[SerializeField]
	private Joystick joystick;

	[SerializeField]
	private float moveSpeed;
	private Vector2 moveDirection;
	public Vector3 proposedPosition;
	private Vector3 smoothInputVelocity; // https://discussions.unity.com/t/trying-to-add-smoothdamp-to-movement-cant-figure-out-how-to-use-smooth-input-velocity/815834
	[SerializeField]
	private float moveIntegration;

	[SerializeField]
	private float teleportDistance;
	[SerializeField]
	private float teleportCooldown;
	private float teleportTimer;
	public float longTeleportDistanceMult;
	[SerializeField]
	private float longTeleportCooldownMult;
	private Vector3 teleportDirection;
	private bool teleportButtonDown;

	private Vector3 mousePos;
	private Vector3 lastMousePos;

	private Vector3 positionToEnemy;
	private float idealRotation;

	private float rotationToEnemy;
	private Vector3 positionToMouse;
	private float rotationToMouse;

	private Transform minEnemyTransform;
	private float minEnemyDistance;
	private float currentEnemyDistance;
	[SerializeField]
	private int minSnapAngle;
	[SerializeField]
	private float maxSnapDistance;

	private SpriteRenderer spriteRenderer;
	[SerializeField]
	private float damageTime = 0.5f;
	[SerializeField]
	public static int health;
	[SerializeField]
	private SpriteRenderer normalSwordRenderer;
	[SerializeField]
	private SpriteRenderer easySwordRenderer;
	private SpriteRenderer swordRenderer;

	[SerializeField]
	private GameObject teleportIndicator;
	private SpriteRenderer teleportIndicatorRenderer;

	[SerializeField]
	private GameObject sword;
	[SerializeField]
	private GameObject easySword;

	[SerializeField]
	private float damageTimer;
	[SerializeField]
	private float flashTimer;
	[SerializeField]
	private int flashCounter;

	private void Start()
	{
		playerKeyboardMovement.Enable();
		playerGamepadMovementX.Enable();
		playerGamepadMovementY.Enable();
		playerGamepadLookX.Enable();
		playerGamepadLookY.Enable();
		playerTeleport.Enable();
		playerLongTeleport.Enable();

		if (SettingsScript.easyMode)
		{
			easySword.SetActive(true);
			sword.SetActive(false);
			swordRenderer = easySwordRenderer;
		}
		else
		{
			sword.SetActive(true);
			easySword.SetActive(false);
			swordRenderer = normalSwordRenderer;
		}

		spriteRenderer = GetComponent<SpriteRenderer>();

		teleportIndicatorRenderer = teleportIndicator.GetComponent<SpriteRenderer>();
		teleportIndicatorRenderer.color = new Color(0, 0, 0, 0);
		teleportTimer = teleportCooldown;

		ScoreScript.gameScore = 0;
		health = 5;
		// Starting at 3 × damageTime lets the first hit count at once, since the damage check uses
		// >=.
		damageTimer = damageTime * 3;

		// With damageTime 0.5, this runs three return-colour cycles of 0.75 s before gameTimer
		// passes 3, so spawning shows no flashes.
		flashTimer = 1.5f;
		flashCounter = 0;

		// Without a Settings object these defaults apply, but the sword choice above has already
		// read easyMode.
		if (GameObject.Find("Settings") == null)
		{
			SettingsScript.easyMode = false;
			SettingsScript.aimAssist = false;
			SettingsScript.teleportLocator = true;

			SettingsScript.playingOnPhone = false;
		}

		if (SettingsScript.playingOnPhone)
		{
			// DeltaAngle never exceeds 180 in magnitude, so only an enemy exactly behind fails the
			// angle test.
			minSnapAngle = 180; // increase aimbot range
			maxSnapDistance = 30; // increase aimbot range

		}
	}

	void Update()
	{
		DoMoving();
		DoAiming();
		DoTeleporting();
		DoFlashing();
	}

	// moving around
	private void DoMoving()
	{
		// The joystick wins when it is off-centre. The keyboard is read only while the joystick
		// rests.
		if (Gamepad.all.Count == 0) // no controller
		{
			moveDirection = new Vector2(joystick.Horizontal, joystick.Vertical);

			if (moveDirection != Vector2.zero)
			{
				// smoothInputVelocity must persist between frames for SmoothDamp. With zero input
				// the player eases to a stop rather than halting.
				proposedPosition = Vector3.SmoothDamp(proposedPosition, moveDirection, ref smoothInputVelocity, moveIntegration); // smoothing
				transform.position += proposedPosition * (Time.deltaTime * moveSpeed);
			}
			else
			{
				moveDirection = playerKeyboardMovement.ReadValue<Vector2>();

				proposedPosition = Vector3.SmoothDamp(proposedPosition, moveDirection, ref smoothInputVelocity, moveIntegration); // smoothing
				transform.position += proposedPosition * (Time.deltaTime * moveSpeed);
			}
		}
		else // controller
		{
			moveDirection = new Vector2(playerGamepadMovementX.ReadValue<float>(), playerGamepadMovementY.ReadValue<float>());

			proposedPosition = Vector3.SmoothDamp(proposedPosition, moveDirection, ref smoothInputVelocity, moveIntegration); // smoothing
			transform.position += proposedPosition * (Time.deltaTime * moveSpeed);

		}
		
	}
	// turning towards mouse, and auto aim
	private void DoAiming()
	{
		if (Gamepad.all.Count == 0) // no controller connected, use mouse movement
		{
			mousePos = Camera.main.ScreenToWorldPoint(Mouse.current.position.ReadValue());
			positionToMouse = mousePos - transform.position;

		}
		else // controller
		{
			positionToMouse = new Vector2(playerGamepadLookX.ReadValue<float>(), playerGamepadLookY.ReadValue<float>());
			print(positionToMouse);

			// A released stick keeps the last aim, so the player does not snap to 0 degrees.
			if (positionToMouse == Vector3.zero)
			{
				positionToMouse = lastMousePos;
				// do not updatelastmousepos since it would update to nothing
			}
			else if (positionToMouse.magnitude > 0.175f) // deadzone
			{
				lastMousePos = positionToMouse; // do not update last mouse pos when player has let go of input
			}

			positionToMouse.Normalize();
		}

		rotationToMouse = Mathf.Atan2(positionToMouse.y, positionToMouse.x) * Mathf.Rad2Deg;
		// Atan2 gives -180..180. This maps it to 0..360, e.g. -90 becomes 270.
		rotationToMouse = (rotationToMouse + 360) % 360; // normalize to 360

		// snap to enemies if aim assist is on and there are close enemies
		if (SettingsScript.aimAssist)
		{
			// find shortest enemy distance and set rotation to it
			DoEnemyTargetting();
			// The target persists between frames. A destroyed target compares equal to null and
			// falls back to the aim direction.
			positionToEnemy = minEnemyTransform != null ? minEnemyTransform.position - transform.position : positionToMouse;

			rotationToEnemy = Mathf.Atan2(positionToEnemy.y, positionToEnemy.x) * Mathf.Rad2Deg;
			rotationToEnemy = (rotationToEnemy + 360) % 360; // normalize to 360

			// With no enemies minEnemyDistance stays Infinity, so aim never snaps.
			if (Mathf.Abs(Mathf.DeltaAngle(rotationToMouse, rotationToEnemy)) < minSnapAngle && minEnemyDistance < maxSnapDistance)
			{
				idealRotation = rotationToEnemy;
			}
			else
			{
				idealRotation = rotationToMouse;
			}

		}
		else
		{
			idealRotation = Mathf.Atan2(positionToMouse.y, positionToMouse.x) * Mathf.Rad2Deg;
		}

		// Subtracting 90 turns the local up axis, not the right axis, toward the aim angle.
		transform.rotation = Quaternion.Euler(0f, 0f, idealRotation - 90);

	}

	// loops through all the enemies to find the closest one
	private void DoEnemyTargetting()
	{
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy Weakspot");
		minEnemyDistance = Mathf.Infinity;
		foreach (GameObject enemy in enemies)
		{
			currentEnemyDistance = Vector3.Distance(enemy.transform.position, transform.position);
			// For example, at 3.00 then 2.97 the first enemy stays, because a later one must be
			// over 0.05 closer.
			if (currentEnemyDistance + 0.05f < minEnemyDistance) // this magic number is suppposed to favour enemies spawned earlier in the list, since we don't want a case where all enemies are different distances and we aimlessly switch between enemies
			{
				minEnemyTransform = enemy.transform;
				minEnemyDistance = currentEnemyDistance;
			}
		}
	}

	// teleporting
	private void DoTeleporting()
	{
		teleportTimer += Time.deltaTime;
		if (teleportTimer > teleportCooldown)
		{
			// The indicator is visible only while the teleport is cooling down.
			teleportIndicatorRenderer.color = new Color(0, 0, 0, 0); // necessary since changing bools too tricky with awkward button callbacks
		}
		else
		{
			teleportIndicatorRenderer.color = new Color(1, 1, 1, 1);
		}

		if ((playerTeleport.ReadValue<float>() > 0 || teleportButtonDown) && teleportTimer > teleportCooldown) // teleport is ready
		{
			// With no movement input the teleport moves nothing but still starts the cooldown.
			teleportDirection = moveDirection.normalized * teleportDistance;

			if (playerLongTeleport.ReadValue<float>() > 0)
			{
				teleportDirection *= longTeleportDistanceMult;

				// The timer becomes cooldown × (1 − mult). With cooldown 2 and mult 1.5 it is -1,
				// so the next teleport waits 3 s.
				teleportTimer = -teleportCooldown * longTeleportCooldownMult + teleportCooldown; // reduces cooldown further if dash is chained
			}
			else
			{

				teleportTimer = 0;
			}

			transform.position += teleportDirection;
			// A touch press is cleared only here, so a press during cooldown stays latched and
			// fires when ready.
			teleportButtonDown = false; // for touch button input
		}
	}

	// health lamo
	private void DoFlashing()
	{
		// 3 flashes since singular flash is too subtle
		if (flashTimer > 0 && flashTimer < damageTime && flashCounter < 3 && SettingsScript.gameTimer > 3) 
		{
			FlashWhite();
		}
		else if (flashTimer > damageTime)
		{
			ReturnColour();
			flashCounter += 1;

			flashTimer = -damageTime / 2;
		}

		damageTimer += Time.deltaTime;
		flashTimer += Time.deltaTime;
	}

	private void FlashWhite()
	{
		spriteRenderer.material.color = new Color(1, 1, 1, 0.33f);
		swordRenderer.material.color = new Color(1, 1, 1, 0.33f);
	}

	private void ReturnColour()
	{
		spriteRenderer.material.color = Color.white;
		swordRenderer.material.color = Color.white;
	}

	// health callback
	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.CompareTag("Enemy") || collision.gameObject.CompareTag("Enemy Bullet"))
		{
			// After a hit, further hits are ignored for 3 × damageTime (1.5 s at 0.5).
			if (damageTimer >= damageTime * 3)
			{
				damageTimer = 0;
				flashCounter = 0;
				health -= 1;
			}

			// Checked on every enemy contact, including during the hit grace period.
			if (health < 1)
			{
				health = 0;

				// show cursor if in fullscreen
				UnityEngine.Cursor.visible = true;
				UnityEngine.SceneManagement.SceneManager.LoadScene("EndMenu");
			}
		}
	}

	// healthcallback
	private void OnTriggerEnter2D(Collider2D collision)
	{
		// make sure health obejct is not natural stuff in the scene
		if (collision.gameObject.CompareTag("Health"))
		{
			// Capped at the starting health of 5. The pickup is consumed even at full health.
			if (health < 5)
			{
				health++;
			}

			Destroy(collision.gameObject);
		}
	}

	// callbacks for mobile buttons
	public void TeleportButtonPressed()
	{
		teleportButtonDown = true;
	}
}
