/*
 * Runs the game scripts on the Host frame loop and checks their behaviour as xUnit facts. Each
 * fact builds a small level with Host.Load, using helpers that create objects and file them by
 * name, then drives it with the same console commands the host reads from standard input. It then
 * inspects positions, components, the GUI calls recorded during the last frame, or the text
 * written to Host.Out. The host keeps its level, input and frame count in static fields, so facts
 * share them and cannot run in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine keeps one level at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Records what a strike sends to the object that it hits.
public class Receiver : MonoBehaviour {
	/// <summary>
	/// Totals every ApplyDamage amount, so one strike of 2 and two strikes of 1 both leave 2.
	/// </summary>
	public int damage;
	public Transform attacker;
	public void ApplyDamage (int amount) { damage += amount; }
	public void SetGettingAttackedBy (Transform by) { attacker = by; }
}

public class JobTests {
	/// <summary>
	/// Keyed by name and overwritten on a repeat, so after Host.Load runs a builder again the
	/// entries point at the newly built objects.
	/// </summary>
	readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
	readonly StringWriter log = new StringWriter();

	/// <summary>
	/// xUnit makes a new instance for each fact, so each fact sends the host's output to its own
	/// writer.
	/// </summary>
	public JobTests () { Host.Out = log; }

	/// <summary>
	/// Components are added in the given order; AddComponent also adds any RequireComponent types
	/// that are not already present.
	/// </summary>
	GameObject Make (string name, float x, float z, params Type[] components) {
		GameObject made = new GameObject(name);
		made.transform.position = new Vector3(x, 0, z);
		foreach (Type type in components)
			made.AddComponent(type);
		return objects[name] = made;
	}

	T Get<T> (string name) where T : Component => objects[name].GetComponent<T>();

	Vector3 At (string name) => objects[name].transform.position;

	/// <summary>
	/// Clearing first makes the result hold only these commands' output, starting with the "&gt; "
	/// echo that Host.Command writes for each line.
	/// </summary>
	string Run (params string[] commands) {
		log.GetStringBuilder().Clear();
		foreach (string command in commands)
			Host.Command(command);
		return log.ToString();
	}

	/// <summary>
	/// Collider and Receiver come after the caller's types, so the player can be hit by casts and
	/// records the damage it takes.
	/// </summary>
	Transform Player (float x, float z, params Type[] components) {
		GameObject player = Make("Player", x, z, components.Concat(new[] { typeof(Collider), typeof(Receiver) }).ToArray());
		player.tag = "Player";
		player.layer = 8;
		return player.transform;
	}

	/// <summary>
	/// The AI and the strike share one target, so both chase and hit the same transform.
	/// </summary>
	void Enemy (float x, float z, Transform target) {
		GameObject enemy = Make("Enemy", x, z, typeof(AI), typeof(Animation), typeof(StrikeAttack));
		enemy.tag = "Enemy";
		enemy.layer = 8;
		Get<AI>("Enemy").dontComeCloserRange = 1.2f;
		Get<AI>("Enemy").target = Get<StrikeAttack>("Enemy").target = target;
	}

	/// <summary>
	/// Euler(90, 0, 0) tips forward straight down, so from height 20 screen up is world +z and the
	/// screen centre sees the origin; a pixel spans tan(30°)/300 × 20 ≈ 0.0385 units, so world x =
	/// 1 shows about 26 pixels right of centre.
	/// </summary>
	void TopCamera (params Type[] components) {
		GameObject camera = Make("Camera", 0, 0, components.Prepend(typeof(Camera)).ToArray());
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 20, 0);
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
	}

	static InventoryItem Item (string name) => new InventoryItem { itemName = name, itemIcon = new Texture2D { name = name } };

	static string[] Drawn (string start) => GUI.drawn.Where(d => d.StartsWith(start)).ToArray();

	/// <summary>
	/// The player waits 100 units away, out of sight; the wall at (0, 5) lies on the line from
	/// Start to Front, while the line from Side to Front passes 3.5 units from it.
	/// </summary>
	void PatrolLevel (bool wall) => Host.Load(() => {
		Enemy(0, -3, Player(0, -100));
		Make("Start", 0, 0, typeof(AutoWayPoint));
		Make("Front", 0, 10, typeof(AutoWayPoint));
		Make("Side", 10, 0, typeof(AutoWayPoint));
		if (wall)
			Make("Wall", 0, 5, typeof(Collider));
	});

	/// <summary>
	/// The wall sits halfway between the enemy at z = 5 and the player at the origin, on layer 8.
	/// </summary>
	void SightLevel (bool wall) => Host.Load(() => {
		Enemy(0, 5, Player(0, 0));
		Make("Post", 0, 8, typeof(AutoWayPoint));
		if (wall)
			Make("Wall", 0, 2.5f, typeof(Collider)).layer = 8;
	});

	[Fact]
	public void EnemyPatrolsFromTheClosestWaypointToTheOneMostInFront () {
		PatrolLevel(false);
		Run("frames 150");
		// 150 frames are 3 seconds; the enemy starts nearest to Start and is expected partway
		// along the straight line to Front.
		Assert.InRange(At("Enemy").x, -0.1f, 0.1f);
		Assert.InRange(At("Enemy").z, 5, 7);
		Run("frames 150");
		Assert.True(At("Enemy").x > 1);
	}

	[Fact]
	public void WaypointsWithAColliderBetweenThemAreNotLinked () {
		PatrolLevel(true);
		// With Start and Front unlinked, Side is the only way on, so the enemy turns towards
		// positive x.
		Run("frames 150");
		Assert.True(At("Enemy").x > 1);
	}

	[Fact]
	public void EnemyThatSeesThePlayerClosesInFacesItAndStrikes () {
		SightLevel(false);
		Run("frames 200");
		AI ai = Get<AI>("Enemy");
		// The enemy should halt just inside its dontComeCloserRange of 1.2.
		Assert.InRange(Vector3.Distance(At("Enemy"), At("Player")), 1.1f, 1.2f);
		Assert.True(ai.InRange && ai.CanSee && ai.IsAttacking);
		Assert.True(Get<Receiver>("Player").damage > 0);
		Assert.Equal(objects["Enemy"].transform, Get<Receiver>("Player").attacker);
		// A target that is gone mid-attack ends the attack, and the enemy patrols on.
		ai.target = null;
		// The log gathers anything Host logs, including the exceptions it catches from script
		// methods, so no "Exception" text means none was thrown.
		Assert.DoesNotContain("Exception", Run("frames 300"));
		Assert.True(At("Enemy").z > 6);
	}

	[Fact]
	public void ALayer8ColliderOnTheLineHidesThePlayer () {
		SightLevel(true);
		Run("frames 100");
		Assert.True(Get<AI>("Enemy").InRange);
		Assert.False(Get<AI>("Enemy").IsAttacking);
		Assert.True(At("Enemy").z > 5);
		Assert.Equal(0, Get<Receiver>("Player").damage);
	}

	[Fact]
	public void EnemySearchesWhereItLastSawThePlayerThenPatrols () {
		SightLevel(false);
		// After the player leaves, the enemy is expected at the origin, where it last saw the
		// player, and still there 50 frames (one second) later.
		Run("frames 200", "move Player 0 0 -100", "frames 50");
		Assert.True(At("Enemy").magnitude < 0.5f);
		Run("frames 50");
		Assert.True(At("Enemy").magnitude < 0.5f);
		Run("frames 150");
		Assert.True(At("Enemy").z > 3);
	}

	[Fact]
	public void EnemyAnimationStopsAtStartThenRunsAboveTheMinimumSpeed () {
		Host.Load(() => Make("Enemy", 0, 0, typeof(Animation), typeof(AIAnimation)));
		// One frame runs Awake and Start on every behaviour.
		Run("frames 1");
		Animation animation = Get<Animation>("Enemy");
		Assert.Null(animation.playing);
		Assert.Equal(WrapMode.Loop, animation.wrapMode);
		Assert.Equal(WrapMode.Once, animation["shoot"].wrapMode);
		Assert.Equal(-1, animation["run"].layer);
		// Host.Command sends 2 as an int; Host.Invoke converts it to the parameter's primitive
		// type before the call.
		Run("send Enemy SetSpeed 2");
		Assert.Equal("run", animation.playing);
		Run("send Enemy SetSpeed 1");
		Assert.Equal("idle", animation.playing);
	}

	void AssertOrbits (string target) {
		Transform camera = objects["Camera"].transform;
		// The last argument is a precision of 2 decimal places; the dot product bound below allows
		// about 2.6 degrees between the camera's forward and the direction to the target.
		Assert.Equal(10, Vector3.Distance(camera.position, At(target)), 2);
		Assert.True(Vector3.Dot(camera.TransformDirection(Vector3.forward), (At(target) - camera.position).normalized) > 0.999f);
	}

	[Fact]
	public void CameraOrbitsTheEnemyOnKey2ThePlayerOnKey1AndTurnsWithADrag () {
		Host.Load(() => {
			Transform player = Player(0, 0);
			Make("Enemy", 10, 0).tag = "Enemy";
			GameObject camera = Make("Camera", 0, -10, typeof(Camera), typeof(MouseOrbit), typeof(CameraViewController));
			camera.tag = "MainCamera";
			camera.transform.rotation = Quaternion.Euler(30, 0, 0);
			// Disabled, so Camera.main is null until CameraViewController enables the camera on
			// the first frame.
			camera.camera.enabled = false;
			camera.GetComponent<MouseOrbit>().target = player;
			camera.GetComponent<CameraViewController>().MainCamera = camera;
		});
		Run("frames 1");
		Assert.True(Get<Camera>("Camera").enabled);
		AssertOrbits("Player");
		Run("key 2");
		AssertOrbits("Enemy");
		Vector3 before = At("Camera");
		// One frame with the right button held moves the mouse 40 along X; at MouseOrbit's xSpeed
		// of 0.5 that turns yaw by 20 degrees, which moves the camera about 2 × 10 × sin 10° ≈ 3.5
		// units along its circle.
		Run("drag 40 0");
		Assert.True(Vector3.Distance(before, At("Camera")) > 1);
		AssertOrbits("Enemy");
		Run("key 1");
		AssertOrbits("Player");
	}

	[Fact]
	public void AClickSetsThePlayersTargetWhichItStrikesWithinReachAtMostEvery03Seconds () {
		Host.Load(() => {
			TopCamera();
			Player(0, -1, typeof(ClickScreen), typeof(StrikeAttack), typeof(Animation));
			Make("Dummy", 0.4f, 0.5f, typeof(Collider), typeof(Receiver));
		});
		// The click spends two frames; with the 48 that follow, 50 frames or one second pass while
		// the dummy is about 1.55 units from the player.
		Run("frames 16", "point Dummy", "click", "frames 48");
		Assert.Equal(4, Get<Receiver>("Dummy").damage);
		Assert.Equal(objects["Player"].transform, Get<Receiver>("Dummy").attacker);
		Assert.Equal("ShootStraight", Get<Animation>("Player").playing);
		// At (0.4, 1.5) the dummy is about 2.5 units away, and the damage total must not grow;
		// clicking on the player itself must leave the dummy as the target.
		Run("move Dummy 0.4 0 1.5", "frames 50", "point Player", "click");
		Assert.Equal(4, Get<Receiver>("Dummy").damage);
		Assert.Equal(objects["Dummy"].transform, Get<StrikeAttack>("Player").target);
	}

	[Fact]
	public void CursorShowsTheLinkTextureOverAnObjectAndTheMainOneElsewhere () {
		Host.Load(() => {
			TopCamera(typeof(CursorController));
			Get<CursorController>("Camera").maincursor = new Texture2D { name = "main" };
			CursorMouseOver mouseOver = Make("Chest", 0, 0, typeof(Collider), typeof(CursorMouseOver)).GetComponent<CursorMouseOver>();
			mouseOver.cursorController = Get<CursorController>("Camera");
			mouseOver.link = new Texture2D { name = "link" };
		});
		// Single asserts that exactly one GUI call was recorded in the frame.
		Run("point Chest", "frames 1");
		Assert.EndsWith(" link", GUI.drawn.Single());
		Assert.False(Screen.showCursor);
		Run("mouse 10 10", "frames 1");
		// The mouse command measures y from the top, which GUI rects also do, so the label is
		// drawn at (10, 10).
		Assert.Equal("Label (10, 10, 100, 100) main", GUI.drawn.Single());
	}

	[Fact]
	public void ExperienceAddsUpOnTheGUIText () {
		Host.Load(() => Make("Player", 0, 0, typeof(Exp)).GetComponent<Exp>().ExpGUI = Make("Text", 0, 0, typeof(GUIText)).GetComponent<GUIText>());
		Run("send Player ApplyEXP 5", "send Player ApplyEXP 7", "frames 1");
		Assert.Equal("12", Get<GUIText>("Text").text);
	}

	/// <summary>
	/// Two by two slots of 40 pixels with 5 between them: the second column and row start at 40 + 5
	/// = 45.
	/// </summary>
	void Bag () {
		Inventory inventory = Make("Bag", 0, 0, typeof(Inventory)).GetComponent<Inventory>();
		inventory.inventorySizeX = inventory.inventorySizeY = 2;
		inventory.iconWidthHeight = 40;
		inventory.spacing = 5;
		inventory.emptySlot = new Texture2D { name = "empty" };
	}

	[Fact]
	public void InventoryTogglesOnIFillsTheFirstEmptySlotAndLosesItemsToARightClick () {
		Host.Load(Bag);
		Run("frames 1", "key i");
		Assert.Equal(4, Drawn("DrawTexture").Count(d => d.EndsWith(" empty")));
		// Five items for four slots, so the last one logs that the inventory is full.
		foreach (string name in new[] { "A", "B", "C", "D", "E" })
			Inventory.statInventory.AddItem(Item(name));
		Assert.Contains("Inventory is full", log.ToString());
		// (20, 20) lies in the first slot, 0 to 40 on both axes; a right click there destroys A,
		// while a left click alone on B's slot at (65, 20) destroys nothing.
		Assert.Contains("Destroying A", Run("mouse 20 20", "click 0", "click 1"));
		Assert.DoesNotContain("Destroying B", Run("mouse 65 20", "click 0"));
		Inventory.statInventory.AddItem(Item("F"));
		Run("frames 1");
		// F takes the slot A left empty, ahead of the slots that follow.
		Assert.Equal(new[] { "DrawTexture (0, 0, 40, 40) F", "DrawTexture (45, 0, 40, 40) B", "DrawTexture (0, 45, 40, 40) C", "DrawTexture (45, 45, 40, 40) D" }, Drawn("DrawTexture"));
		Run("key i");
		Assert.Empty(Drawn("DrawTexture"));
	}

	[Fact]
	public void LootingRollsOnceMovesTakenItemsIntoTheInventoryAndIgnoresFarClicks () {
		Host.Load(() => {
			TopCamera();
			Player(0, 0);
			Bag();
			Make("Table", 0, 0, typeof(LootTable));
			Make("Near", 3, 0, typeof(Collider), typeof(LootableObject));
			Make("Other", -3, 0, typeof(Collider), typeof(LootableObject));
			Make("Far", 9, 0, typeof(Collider), typeof(LootableObject));
		});
		// Far stands 9 units from the player and opens no loot window; Near and Other stand 3
		// units away.
		Run("frames 1", "point Far", "click");
		Assert.Empty(Drawn("Window"));
		Run("point Near", "click");
		// Loot buttons are counted by their left edge at x = 320 on the screen.
		int rolled = Drawn("Button (320,").Length;
		Assert.InRange(rolled, 1, 5);
		Run("mouse 385 45", "click", "frames 1");
		Assert.Equal(rolled - 1, Drawn("Button (320,").Length);
		Assert.DoesNotContain(" empty", Drawn("DrawTexture (0, 0,")[0]);
		// Opening another object and coming back must show Near's remaining items, not a new roll.
		Run("point Other", "click", "point Near", "click");
		Assert.Equal(rolled - 1, Drawn("Button (320,").Length);
		Run("click");
		Assert.Empty(Drawn("Window"));
		Run("click", "mouse 385 220", "click", "frames 1");
		Assert.Empty(Drawn("Window"));
		Assert.Empty(Drawn("DrawTexture"));

		Host.Load(() => Make("Near", 3, 0, typeof(LootableObject)));
		Assert.Contains("No link to LootTable", Run("frames 1"));
	}

	[Fact]
	public void ResetRebuildsTheLevel () {
		Host.Load(() => {
			Make("Camera", 0, 0, typeof(Reset));
			Make("Crate", 0, 0);
			Make("A", 0, 0, typeof(AutoWayPoint));
			Make("B", 5, 0, typeof(AutoWayPoint));
		});
		// The click at (240, 25) is expected to press the reset button, after which the level is
		// rebuilt and the crate is back at its starting point.
		Run("frames 1", "move Crate 3 0 3", "mouse 240 25", "click", "frames 1");
		Assert.Equal(Vector3.zero, At("Crate"));
		// Single proves A links only to the rebuilt B, with no waypoints kept from the level
		// before.
		Assert.Equal(objects["B"].GetComponent<AutoWayPoint>(), Get<AutoWayPoint>("A").connected.Single());
	}

	[Fact]
	public void GizmosDrawTheSightLineAndThePunchSphere () {
		Host.Load(() => Enemy(0, 5, Make("Target", 0, 0, typeof(Collider)).transform));
		string drawn = Run("gizmos Enemy");
		Assert.Contains("Line " + Color.yellow + " (0.00, 0.00, 5.00) (0.00, 0.00, 0.00)", drawn);
		// The enemy stands at (0, 0, 5) facing +z, so the sphere centre lies 0.7 ahead of it and
		// 0.4 to its side.
		Assert.Contains("WireSphere " + Color.black + " (0.40, 0.00, 5.70) 1.1", drawn);
		Make("Wall", 0, 2.5f, typeof(Collider)).layer = 8;
		// A layer 8 collider on the line between enemy and target turns the sight line red.
		Assert.Contains("Line " + Color.red, Run("gizmos Enemy"));
	}
}
