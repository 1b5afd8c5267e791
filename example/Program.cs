// The start: does the engine's part that scene files and devices do in Unity. It builds each scene's objects in code
// when the game loads it, turns typed commands into input, runs frames and prints the game's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
	/// <summary>
	/// Built afresh by each Run from the fixed list of names there, before the first scene loads;
	/// Build hands the same objects to the scripts' fields and key commands set their values, so
	/// both sides share one instance per name.
	/// </summary>
	static Dictionary<string, InputAction> actions;
	/// <summary>
	/// Assigned by Build each time MainGame loads; until then it is null and a touch command does
	/// nothing.
	/// </summary>
	static Joystick joystick;
	/// <summary>
	/// Raised by Application.quitting; Run clears it at its start and checks it before each command
	/// and between frames.
	/// </summary>
	static bool quit;

	static Game()
	{
		SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
		Application.quitting += () => quit = true;
	}

	static void Main(string[] args)
	{
		// Repeat hands out Console.In endlessly and TakeWhile stops at the first null, the end of
		// input, so lines are read lazily as Run asks for them; with no argument the game starts
		// in StartMenu.
		Run(args.Length > 0 ? args[0] : "StartMenu", Enumerable.Repeat(Console.In, int.MaxValue).Select(i => i.ReadLine()).TakeWhile(l => l != null));
	}

	// plays from an empty world: loads the start scene, then runs the commands until they end or the game quits
	public static void Run(string startScene, IEnumerable<string> commands)
	{
		World.Reset();
		// Const fields are skipped; every other static, public or private, gets its type's default
		// of 0, false or null, not the value its initializer gave, which is never rerun.
		foreach (FieldInfo field in typeof(PlayerScript).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral))
			field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null); // the scripts' statics start afresh, as in play mode
		quit = false;
		// Fresh actions, so values set by an earlier run's key commands don't carry over.
		actions = "move attack teleport longteleport padmovex padmovey padlookx padlooky".Split(' ').ToDictionary(n => n, n => new InputAction(n));
		// LoadScene only records the name; this zero-length frame finds no objects, then swaps in
		// the scene and Build creates it, so the scene exists before the first command but no
		// Start or Update has run yet.
		SceneManager.LoadScene(startScene);
		World.Frame(0);
		foreach (string command in commands)
		{
			// Blank lines split to no words and are skipped; the quit check comes first, so once a
			// command has quit, the next one is not run.
			string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (quit)
				break;
			if (w.Length == 0)
				continue;
			switch (w[0])
			{
				case "click":
					// The snapshot lets a handler create objects, which the GameObject constructor
					// adds to World.objects, without breaking the loop; w[1] is a method name, as
					// in click StartButton, sent to every component of every active object.
					foreach (GameObject o in World.objects.ToArray())
						if (o.activeInHierarchy)
							o.SendMessage(w[1]);
					break;
				case "key":
					actions[w[1]].value = w.Length > 3 ? new Vector2(F(w[2]), F(w[3])) : F(w[2]);
					break;
				case "mouse":
					// Screen pixels: with the camera at the origin, 400 300 is the world origin
					// and 400 500 lies 4 units up, at 50 pixels a unit.
					Mouse.current.position.value = new Vector2(F(w[1]), F(w[2]));
					break;
				case "touch":
					// The joystick's centre is (100, 100) and its radius 50, so touch 100 150
					// pushes fully up, (0, 1), and touch 0 0 releases.
					joystick?.Drag(new Vector2(F(w[1]), F(w[2])));
					break;
				case "gamepad":
					// Clearing first means on leaves exactly one gamepad however often it is sent,
					// and any other word leaves none.
					Gamepad.all.Clear();
					if (w[1] == "on")
						Gamepad.all.Add(new Gamepad());
					break;
				case "frames":
					// Each frame is 0.02 s, so frames 50 is one second; a quit inside stops the
					// loop early, but the state line is still printed.
					for (int i = 0; i < int.Parse(w[1]) && !quit; i++)
						World.Frame(0.02f);
					Console.WriteLine(State());
					break;
			}
		}
	}

	/// <summary>
	/// Invariant culture, so 0.5 parses the same in any locale.
	/// </summary>
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>
	/// Looks only on the object's own type, private fields included but not private fields of base
	/// classes; it returns null for a name not there, so Add then fails with
	/// NullReferenceException.
	/// </summary>
	static FieldInfo Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

	/// <summary>
	/// GameObject.Find skips inactive objects, so a missing or inactive name throws here.
	/// </summary>
	static SpriteRenderer Renderer(string name) => GameObject.Find(name).GetComponent<SpriteRenderer>();

	/// <summary>
	/// One line per frames command: the settings common to every scene, then the menu's overlays or
	/// score and selection, or, in MainGame, the player, sword and tagged objects still alive.
	/// </summary>
	static string State()
	{
		string scene = SceneManager.GetActiveScene().name;
		string state = $"scene {scene} timer {SettingsScript.gameTimer:F2} cursor {Cursor.visible} easy {SettingsScript.easyMode} aim {SettingsScript.aimAssist}"
			+ $" locator {SettingsScript.teleportLocator} phone {SettingsScript.playingOnPhone}";
		if (scene == "StartMenu")
			state += string.Concat(new[] { "Easy Mode", "Aim Assist", "Teleport Locator" }.Select(n => $" {n} overlay {GameObject.Find(n + " Disabled").GetComponent<Image>().enabled}"));
		if (scene == "EndMenu")
			state += " score " + ScoreScript.gameScore;
		if (scene != "MainGame")
			return state + " selected " + (EventSystem.current.currentSelectedGameObject?.name ?? "none");
		Transform player = GameObject.Find("Player").transform;
		// Find only returns active objects, so this picks whichever sword the scripts left active.
		SwordScript sword = (GameObject.Find("Sword") ?? GameObject.Find("Easy Sword")).GetComponent<SwordScript>();
		// (z + 450) % 360 adds 90 and wraps: z 0 prints 90, z -90 prints 0, z 180 prints 270.
		return state + $" player {player.position} facing {(player.rotation.eulerAngles.z + 450) % 360:F0} health {PlayerScript.health} score {ScoreScript.gameScore}"
			+ $" {sword.gameObject.name} extended {Field(sword, "extended").GetValue(sword)}"
			+ $" indicator {Renderer("Teleport Indicator").color.a > 0} flashing {Renderer("Player").material.color.a < 1}"
			+ $" phone controls {GameObject.Find("Mobile Controls") != null} star {Renderer("Star").enabled}"
			+ " alive " + string.Join(",", new[] { "Enemy", "Enemy Bullet", "Health" }.SelectMany(GameObject.FindGameObjectsWithTag).Select(o => o.name));
	}

	/// <summary>
	/// The position is local to the parent; the tag defaults to Untagged.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged")
	{
		GameObject o = new GameObject(name) { tag = tag };
		o.transform.parent = parent?.transform;
		o.transform.localPosition = new Vector3(x, y, 0);
		return o;
	}

	// adds a component and sets its serialized fields, as a scene file does
	static T Add<T>(GameObject o, params object[] fields) where T : Component, new()
	{
		T component = o.AddComponent<T>();
		// fields alternates name and value: Add<Collider2D>(o, "radius", 0.3f, "isTrigger", true)
		// sets two fields; an odd count throws IndexOutOfRangeException.
		for (int i = 0; i < fields.Length; i += 2)
			Field(component, (string)fields[i]).SetValue(component, fields[i + 1]);
		return component;
	}

	/// <summary>
	/// State reads these Images' enabled flag; they start off.
	/// </summary>
	static Image Overlay(string name, GameObject canvas) => Add<Image>(Make(name + " Disabled", canvas), "enabled", false);

	static GameObject Sword(string name, GameObject player, float radius, float reach)
	{
		// Both swords hang 0.8 above the player; they differ only in collider radius and the reach
		// passed as meleeExtendDistance.
		GameObject sword = Make(name, player, 0, 0.8f, "Player Sword");
		Add<SwordScript>(sword, "playerAttack", actions["attack"], "meleeCooldown", 0.5f, "meleeExtendTime", 0.2f, "meleeExtendDistance", reach);
		Add<SpriteRenderer>(sword);
		Add<Collider2D>(sword, "radius", radius, "isTrigger", true);
		return sword;
	}

	static void Enemy<T>(string name, float x, float y, float weakspotX, float weakspotY) where T : Component, new()
	{
		GameObject enemy = Make(name, null, x, y, "Enemy");
		Add<T>(enemy);
		Add<Collider2D>(enemy);
		// The weakspot is a child, so it moves with the enemy and is removed with it; its trigger
		// collider is smaller than the enemy's default radius of 0.5.
		GameObject weakspot = Make("Weakspot", enemy, weakspotX, weakspotY, "Enemy Weakspot");
		Add<WeakspotScript>(weakspot);
		Add<Collider2D>(weakspot, "radius", 0.3f, "isTrigger", true);
	}

	/// <summary>
	/// Runs from sceneLoaded, after the previous scene's objects are gone except those kept with
	/// DontDestroyOnLoad.
	/// </summary>
	static void Build(string scene)
	{
		if (scene != "MainGame")
		{
			// Added first because AddComponent runs Awake immediately, so EventSystem.current is
			// set before UIScript is added.
			Add<EventSystem>(Make("EventSystem"));
			GameObject canvas = Make("Canvas");
			if (scene == "EndMenu")
				Add<UIScript>(canvas, "selectedButton", Make("Retry Button", canvas));
			else
			{
				// Only StartMenu creates Settings; MainGame started directly has none.
				Add<SettingsScript>(Make("Settings"));
				Add<UIScript>(canvas, "selectedButton", Make("Start Button", canvas), "easyModeDisabled", Overlay("Easy Mode", canvas),
					"aimAssistDisabled", Overlay("Aim Assist", canvas), "teleportLocatorDisabled", Overlay("Teleport Locator", canvas));
			}
			return;
		}
		// Tagged MainCamera so Camera.main can find it.
		Add<Camera>(Make("Main Camera", null, 0, 0, "MainCamera"));
		Add<ScoreScript>(Make("Score"));
		GameObject player = Make("Player", null, 0, 0, "Player");
		GameObject sword = Sword("Sword", player, 0.2f, 1), easySword = Sword("Easy Sword", player, 0.4f, 1.5f);
		GameObject indicator = Make("Teleport Indicator", player, 0, -0.8f);
		Add<SpriteRenderer>(indicator);
		GameObject controls = Make("Mobile Controls");
		Add<ShowOnlyOnPhone>(controls);
		joystick = Add<Joystick>(Make("Joystick", controls), "center", new Vector2(100, 100), "radius", 50f);
		// The renderer and collider go on before PlayerScript, so they are already attached when
		// its Awake runs.
		Add<SpriteRenderer>(player);
		Add<Collider2D>(player);
		Add<PlayerScript>(player, "playerKeyboardMovement", actions["move"], "playerGamepadMovementX", actions["padmovex"], "playerGamepadMovementY", actions["padmovey"],
			"playerGamepadLookX", actions["padlookx"], "playerGamepadLookY", actions["padlooky"], "playerTeleport", actions["teleport"], "playerLongTeleport", actions["longteleport"],
			"joystick", joystick, "moveSpeed", 5f, "moveIntegration", 0.1f, "teleportDistance", 2f, "teleportCooldown", 1f, "longTeleportDistanceMult", 3f, "longTeleportCooldownMult", 2f,
			"minSnapAngle", 45, "maxSnapDistance", 5f, "normalSwordRenderer", sword.GetComponent<SpriteRenderer>(), "easySwordRenderer", easySword.GetComponent<SpriteRenderer>(),
			"teleportIndicator", indicator, "sword", sword, "easySword", easySword);
		GameObject star = Make("Star", null, -2, 2);
		// The inner Add runs first, and the new renderer is passed as the StarScript field.
		Add<StarScript>(star, "spriteRenderer", Add<SpriteRenderer>(star));
		// The melee weakspot sits 0.6 below its enemy, at (0, 3.4); the ranged one 0.6 to its
		// left, at (31.4, 0).
		Enemy<EnemyMeleeScript>("Melee Enemy", 0, 4, 0, -0.6f);
		Enemy<EnemyRangedScript>("Ranged Enemy", 32, 0, -0.6f, 0);
		// The bullet's collider is solid and the pickup's a trigger, so the player gets
		// OnCollisionEnter2D from the first and OnTriggerEnter2D from the second.
		Add<Collider2D>(Make("Enemy Bullet", null, 0, -3, "Enemy Bullet"), "radius", 0.3f);
		Add<Collider2D>(Make("Health", null, -3, 0, "Health"), "radius", 0.3f, "isTrigger", true);
	}
}
