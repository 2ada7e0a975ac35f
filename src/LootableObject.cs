/*
 * Lets the player open a container by clicking it when the nearest Player-tagged object is within
 * lootRadius. The first open draws contents from the scene's LootTable; later opens show the
 * stored contents, which UpdateContentArray can replace.
 */
using System;

[System.Serializable]
public class LootableObject
	: UnityEngine.MonoBehaviour
{
	private InventoryItem[] contentArray;

	private LootableObject thisLootableItem;

	private bool clicked;

	private LootTable lootTable;

	private float lootRadius;

	public LootableObject()
	{
		this.lootRadius = 8;
	}

	public void Start()
	{
		this.thisLootableItem = this;
		this.clicked = false;
		// Takes the first LootTable found in the scene; if there is none, only a log line is
		// written.
		this.lootTable = (LootTable)UnityEngine.Object.FindObjectOfType(typeof(LootTable));
		if (!this.lootTable)
		{
			UnityEngine.Debug.Log("InventoryLootableItem.Start(): No link to LootTable");
		}
	}

	public void OnMouseDown()
	{
		float distance = UnityEngine.Vector3.Distance(this.transform.position, this.FindClosestPlayer().transform.position);
		// A player exactly 8 units away can still loot; only distances above lootRadius are
		// refused.
		if (distance > this.lootRadius)
		{
			return;
		}
		this.Loot();
	}

	public UnityEngine.GameObject FindClosestPlayer()
	{
		UnityEngine.GameObject[] players = UnityEngine.GameObject.FindGameObjectsWithTag("Player");
		UnityEngine.GameObject closest = null;
		float distance = System.Single.PositiveInfinity;
		UnityEngine.Vector3 position = this.transform.position;
		for (int index = 0; index < players.Length; index++)
		{
			UnityEngine.Vector3 diff = players[index].transform.position - position;
			// Squared distance keeps the same ordering as true distance without taking a square
			// root.
			float curDistance = diff.sqrMagnitude;
			if (curDistance < distance)
			{
				closest = players[index];
				distance = curDistance;
			}
		}
		return closest;
	}

	public void Loot()
	{
		// clicked makes content be generated once per object; later calls reopen the stored array.
		if (!this.clicked)
		{
			this.clicked = true;
			this.contentArray = this.lootTable.NewLootContent(this.thisLootableItem);
		}
		Inventory.statInventory.OpenLootWindow(this.thisLootableItem, this.contentArray);
	}

	public void UpdateContentArray(InventoryItem[] newContentArray)
	{
		this.contentArray = newContentArray;
	}
}
