// The host's part: builds the level as the engine would load it from a scene, then hands it, with
// the commands on standard input, to the stand-in's frame loop.
using System;
using UnityEngine;

public static class Program {
	public static void Main () {
		// Load keeps the builder and runs it as level 0 at once, so the objects exist before the
		// first command; Run then executes one command per input line until the input ends.
		Host.Load(Level);
		Host.Run(Console.In);
	}

	static Texture2D Blank (string name) => new Texture2D { name = name };

	/// <summary>
	/// Objects are placed on the ground plane, y = 0, with the engine's default tag and layer
	/// unless given.
	/// </summary>
	static GameObject Make (string name, float x, float z, string tag = "Untagged", int layer = 0) {
		GameObject g = new GameObject(name) { tag = tag, layer = layer };
		g.transform.position = new Vector3(x, 0, z);
		return g;
	}

	static void Level () {
		GameObject player = Make("Player", 0, 0, "Player", 8);
		player.AddComponent<Collider>();
		player.AddComponent<Animation>();
		player.AddComponent<ClickScreen>();
		player.AddComponent<StrikeAttack>();

		GameObject camera = Make("Camera", 0, -10, "MainCamera");
		camera.transform.eulerAngles = new Vector3(30, 0, 0);
		// Off until CameraViewController turns it on at start.
		camera.AddComponent<Camera>().enabled = false;
		camera.AddComponent<MouseOrbit>().target = player.transform;
		camera.AddComponent<CameraViewController>().MainCamera = camera;
		CursorController cursor = camera.AddComponent<CursorController>();
		cursor.maincursor = Blank("cursor");
		camera.AddComponent<Reset>();

		Inventory inventory = Make("Inventory", 0, 0).AddComponent<Inventory>();
		inventory.inventorySizeX = inventory.inventorySizeY = 4;
		inventory.iconWidthHeight = 40;
		inventory.spacing = 5;
		inventory.offSet = new Vector2(10, 10);
		inventory.emptySlot = Blank("empty slot");
		player.AddComponent<Exp>().ExpGUI = Make("ExpText", 0, 0).AddComponent<GUIText>();

		// The enemy starts inside the waypoint square, about 19.4 units from the player, far
		// beyond its agro range of 6.
		GameObject enemy = Make("Enemy", 4, 19, "Enemy", 8);
		AI ai = enemy.AddComponent<AI>();
		ai.agroRange = 6;
		ai.dontComeCloserRange = 1.2f;
		enemy.AddComponent<AIAnimation>();
		enemy.AddComponent<Animation>();
		enemy.AddComponent<StrikeAttack>().target = player.transform;

		// A square whose near side passes 4 units in front of the player.
		Make("Waypoint1", -8, 4).AddComponent<AutoWayPoint>();
		Make("Waypoint2", 8, 4).AddComponent<AutoWayPoint>();
		Make("Waypoint3", 8, 20).AddComponent<AutoWayPoint>();
		Make("Waypoint4", -8, 20).AddComponent<AutoWayPoint>();

		// Each gets a collider because the host picks the object under the mouse with a ray
		// against colliders; without one, hover cursors and loot clicks never reach it.
		foreach (GameObject chest in new[] { Make("Chest", -3, -2), Make("Crate", 3, -2), Make("FarChest", -6, 12) }) {
			chest.AddComponent<Collider>();
			CursorMouseOver mouseOver = chest.AddComponent<CursorMouseOver>();
			mouseOver.cursorController = cursor;
			mouseOver.link = Blank("link cursor");
			chest.AddComponent<LootableObject>();
		}

		LootTable table = Make("LootTable", 0, 0).AddComponent<LootTable>();
		// Sets the fields iconTexture01 to iconTexture20 by name: i = 7 gives "07", so the field
		// iconTexture07.
		for (int i = 1; i <= 20; i++)
			typeof(LootTable).GetField("iconTexture" + i.ToString("00")).SetValue(table, Blank("icon " + i));
	}
}
