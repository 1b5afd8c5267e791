using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// one class, so the tests run one after another: the engine stand-in's world is static
public class GameTests
{
	// plays through the example's own call; commands are split at ';', and an Action checks the game at that point
	static void Play(string scene, params object[] steps) => Game.Run(scene, Steps(steps));

	/// <summary>
	/// An iterator, so each Action runs when Run asks for the next command, after the commands
	/// before it have played; empty pieces, as from a trailing ';', become blank commands that Run
	/// skips.
	/// </summary>
	static IEnumerable<string> Steps(object[] steps)
	{
		foreach (object step in steps)
			if (step is Action check)
				check();
			else
				foreach (string command in ((string)step).Split(';'))
					yield return command;
	}

	static GameObject Find(string name) => GameObject.Find(name);
	static Transform Player => Find("Player").transform;
	/// <summary>
	/// The sword's local y is 0.8 at rest and 0.8 plus its reach when extended.
	/// </summary>
	static float SwordReach => (Find("Sword") ?? Find("Easy Sword")).transform.localPosition.y;
	static string Scene => SceneManager.GetActiveScene().name;
	static (bool, string) Menu => (Cursor.visible, EventSystem.current.currentSelectedGameObject?.name);

	[Fact]
	public void SettingsButtonsFlipTheirFlagAndOverlay()
	{
		Play("StartMenu", "frames 1;click EasyModeButton;click AimAssistButton;click TeleportLocatorButton;click EasyModeButton;frames 1");
		Assert.Equal(new[] { true, false, false }, new[] { SettingsScript.easyMode, SettingsScript.aimAssist, SettingsScript.teleportLocator });
		Assert.Equal(new[] { false, true, true }, new[] { "Easy Mode", "Aim Assist", "Teleport Locator" }.Select(n => Find(n + " Disabled").GetComponent<Image>().enabled));
	}

	[Fact]
	public void StartButtonResetsTimerAndLoadsMainGameKeepingTheSettings()
	{
		// frames 100 runs the timer to 2 s before StartButton; the two 0.02 s frames after it are
		// expected to give 0.04.
		Play("StartMenu", "click EasyModeButton;frames 100;click StartButton;frames 2");
		Assert.Equal(("MainGame", 0.04f), (Scene, SettingsScript.gameTimer));
		Assert.NotNull(Find("Settings"));
		Assert.NotNull(Find("Sword"));
	}

	[Fact]
	public void ExitButtonQuits()
	{
		// Once ExitButton quits, Run stops before the next command, so StartButton never loads
		// MainGame.
		Play("StartMenu", "click ExitButton;click StartButton;frames 1");
		Assert.Equal("StartMenu", Scene);
	}

	[Fact]
	public void RetryButtonGoesBackToTheStartMenu()
	{
		Play("EndMenu", "click RetryButton;frames 1");
		Assert.Equal("StartMenu", Scene);
	}

	[Fact]
	public void MenusFollowTheInputDevice()
	{
		Play("StartMenu", "gamepad on;frames 1", () => Assert.Equal((false, "Start Button"), Menu), "gamepad off;frames 1");
		Assert.Equal((true, (string)null), Menu);
	}

	[Fact]
	public void PhoneControlsShowWhenStartedFromTheMenu()
	{
		Play("StartMenu", "click StartButton;frames 2");
		Assert.NotNull(Find("Mobile Controls"));
	}

	[Fact]
	public void MainGameAloneFallsBackToDesktopDefaults()
	{
		Play("MainGame", "frames 2");
		Assert.True(SettingsScript.teleportLocator);
		Assert.Null(Find("Mobile Controls"));
	}

	[Fact]
	public void PlayerMovesByKeyboardJoystickAndGamepad()
	{
		// At moveSpeed 5, 20 frames (0.4 s) cover at most 2 units; touch 100 150 pushes the
		// joystick straight up; 40 gamepad frames carry the player about 4 units left from near x
		// 2.
		Play("MainGame", "key move 1 0;frames 20", () => Assert.InRange(Player.position.x, 1.5f, 2), "key move 0 0;touch 100 150;frames 20",
			() => Assert.InRange(Player.position.y, 1.5f, 2), "touch 0 0;gamepad on;key padmovex -1;frames 40");
		Assert.InRange(Player.position.x, -3, -1);
	}

	[Fact]
	public void PlayerAimsAtTheMouseOrGamepadLook()
	{
		// mouse 400 500 is 4 units straight above the player at the origin.
		Play("MainGame", "mouse 400 500;frames 2", () => Assert.Equal(0, Player.rotation.eulerAngles.z, 3), "gamepad on;key padlookx -1;frames 1");
		Assert.Equal(90, Player.rotation.eulerAngles.z, 3);
	}

	[Fact]
	public void AimAssistSnapsToAWeakspotInRangeElseFollowsTheMouse()
	{
		// mouse 600 300 is 4 units to the right, while the melee weakspot at (0, 3.4) lies within
		// maxSnapDistance 5.
		Play("StartMenu", "click StartButton;frames 2;mouse 600 300;frames 1", () => Assert.Equal(0, Player.rotation.eulerAngles.z, 3),
			"key attack 1;key move 0 1;frames 20", () => Assert.Null(Find("Melee Enemy")), "mouse 400 300;frames 1");
		Assert.Equal(180, Player.rotation.eulerAngles.z, 0);
	}

	[Fact]
	public void TeleportDashesAlongTheMoveAndShowsTheIndicator()
	{
		Play("MainGame", "key move 1 0;frames 1;click TeleportButtonPressed;frames 2");
		// teleportDistance is 2, so one dash from x 0 lands just past 2.
		Assert.InRange(Player.position.x, 2, 2.3f);
		Assert.True(Find("Teleport Indicator").GetComponent<SpriteRenderer>().color.a > 0);
	}

	[Fact]
	public void TeleportWaitsForItsCooldownAndTheLongOneGoesFurther()
	{
		// The long teleport goes 3 times teleportDistance, 6 units.
		Play("MainGame", "key move 1 0;key teleport 1;frames 40", () => Assert.InRange(Player.position.x, 5.5f, 6), "key longteleport 1;frames 12");
		Assert.InRange(Player.position.x, 12.5f, 13);
	}

	[Fact]
	public void SwordExtendsRetractsAndReachesFurtherWhenEasyOnPhone()
	{
		// Normal reach 1 gives 1.8; the last assert expects the easy sword's reach 1.5 scaled by
		// 1.25 once play starts from StartMenu.
		Play("MainGame", "key attack 1;frames 1", () => Assert.Equal(1.8f, SwordReach, 3), "key attack 0;frames 15", () => Assert.Equal(0.8f, SwordReach, 3),
			"click AttackButtonPressed;frames 15");
		Assert.Equal(1.8f, SwordReach, 3);
		Play("StartMenu", "click StartButton;frames 2;key attack 1;frames 1");
		Assert.Equal(0.8f + 1.5f * 1.25f, SwordReach, 3);
	}

	[Fact]
	public void SwordOnTheMeleeWeakspotScoresAndKillsIt()
	{
		Play("MainGame", "mouse 400 500;key move 0 1;frames 18;key move 0 0;frames 5", () => Assert.NotNull(Find("Melee Enemy")), "key attack 1;frames 5");
		Assert.Equal(1, ScoreScript.gameScore);
		Assert.Null(Find("Melee Enemy"));
		Assert.NotNull(Find("Ranged Enemy"));
	}

	[Fact]
	public void SwordKillsTheRangedEnemyThroughTheWeakspotsSecondPath()
	{
		// 330 frames are 6.6 s, time to cross the 32 units to the ranged enemy.
		Play("MainGame", "gamepad on;key padlookx 1;key padmovex 1;frames 330");
		Assert.Null(Find("Ranged Enemy"));
		Assert.Equal(1, ScoreScript.gameScore);
	}

	[Fact]
	public void TouchingTheBulletCostsOneHealthAndFlashes()
	{
		// The bullet sits at (0, -3), so moving down from the origin reaches it.
		Play("StartMenu", "click StartButton;frames 160;key move 0 -1;frames 28");
		Assert.Equal(4, PlayerScript.health);
		Assert.True(Find("Player").GetComponent<SpriteRenderer>().material.color.a < 1);
	}

	[Fact]
	public void NoSecondHitWhileInvulnerable()
	{
		Play("MainGame", "key move 0 -1;frames 50;key move 0 1;frames 50");
		Assert.Equal(4, PlayerScript.health);
	}

	[Fact]
	public void ScoreReachesTheEndMenuWhenHealthRunsOutWithTheCursorShown()
	{
		bool cursorAtLoad = false;
		// Records Cursor.visible as each scene loads; the last load is EndMenu.
		Action<Scene, LoadSceneMode> loaded = (scene, mode) => cursorAtLoad = Cursor.visible;
		SceneManager.sceneLoaded += loaded;
		Play("StartMenu", "gamepad on;click StartButton;frames 1;gamepad off;key move 0 1;key attack 1;frames 10",
			string.Concat(Enumerable.Repeat("key move 0 -1;frames 60;key move 0 1;frames 60;", 5)) + "frames 1");
		SceneManager.sceneLoaded -= loaded;
		Assert.Equal("EndMenu", Scene);
		Assert.True(cursorAtLoad);
		Assert.Equal(1, ScoreScript.gameScore);
	}

	[Fact]
	public void HealthPickupAddsOneUpToFiveAndGoes()
	{
		Play("MainGame", "key move -1 0;frames 30");
		Assert.Equal(5, PlayerScript.health);
		Assert.Null(Find("Health"));
		// Run resets the world and statics, so this play gets a new pickup.
		Play("MainGame", "key move 0 -1;frames 30;key move -1 1;frames 30");
		Assert.Equal(5, PlayerScript.health);
	}

	[Fact]
	public void StarShowsWhenEasyModeOrAimAssistIsOn()
	{
		Play("StartMenu", "click EasyModeButton;click StartButton;frames 2");
		Assert.True(Find("Star").GetComponent<SpriteRenderer>().enabled);
		Play("StartMenu", "click EasyModeButton;click AimAssistButton;click StartButton;frames 2");
		Assert.False(Find("Star").GetComponent<SpriteRenderer>().enabled);
	}
}
