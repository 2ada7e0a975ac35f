using UnityEngine;

// Inventory item template
[System.Serializable]
public class InventoryItem {
	public string itemName;
	public Texture itemIcon;
}

[System.Serializable]
public class Inventory : MonoBehaviour {

// Static
public static Inventory statInventory;

// Array of inventory
public UnityScript.Lang.Array inventory;

private InventoryItem[] contentArray;

// Inventory slots
public int inventorySizeX;
public int inventorySizeY;

// Icon width and height
public int iconWidthHeight;

public int spacing;

public Vector2 offSet;

public Texture emptySlot;


// GUI stuff
private bool openInventory;



private bool openLootWindow;
private Rect lootWindow;

private LootableObject currentLootableItem;
private LootableObject newLootableItem;

public void Awake ()
{
	statInventory = this;
	openInventory = false;
	lootWindow = new Rect (310, 10, 150, 230);
	
	openLootWindow = false;
	
	currentLootableItem = null;
	
	inventory = new UnityScript.Lang.Array (inventorySizeX);
	for (int i = 0; i < inventory.length; i++)
	{
		inventory[i] = new UnityScript.Lang.Array (inventorySizeY);
		
	}
}

public void Update ()
{
	if (Input.GetKeyUp(KeyCode.I))
	{
		openInventory = !openInventory;
		// Closing the inventory also closes the loot window.
		if (openInventory == false)
			openLootWindow = false;
	}
}

public void OnGUI ()
{
	if (openLootWindow)
		GUI.Window(0, lootWindow, id => DrawLootWindow(), "Loot"); 
	
	if (openInventory)
	{
		InventoryItem inventoryItemTemp = null;
		
		for (int y = 0; y < inventory.length; y++)
		{
			UnityScript.Lang.Array row = (UnityScript.Lang.Array)inventory[y];
			for (int x = 0; x < row.length; x++)
			{
				inventoryItemTemp = (InventoryItem)row[x];
				
				// Slot (x, y) sits at offSet plus index times (iconWidthHeight + spacing); with
				// offSet.x 10, icon 40 and spacing 5, x = 2 lands at 100.
				if (row[x] == null)
					GUI.DrawTexture (new Rect((offSet.x + x * (iconWidthHeight + spacing)), (offSet.y + y * (iconWidthHeight + spacing)), iconWidthHeight, iconWidthHeight ), emptySlot);
				else
					GUI.DrawTexture (new Rect((offSet.x + x * (iconWidthHeight + spacing)), (offSet.y + y * (iconWidthHeight + spacing)), iconWidthHeight, iconWidthHeight ), inventoryItemTemp.itemIcon);
				
				if (inventoryItemTemp != null)
				{
					// An invisible label-styled button covers each filled slot; releasing the
					// right or middle button on it deletes the item, and a left release does
					// nothing.
					if (GUI.Button (new Rect((offSet.x + x * (iconWidthHeight + spacing)), (offSet.y + y * (iconWidthHeight + spacing)), iconWidthHeight, iconWidthHeight ), "", "label"))
					{
						if (Input.GetMouseButtonUp(0))
						{
						}
						else if (Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
						{
							Debug.Log ("Destroying " + inventoryItemTemp.itemName);
							row[x] = null;
						}
					}
				}
			}
		}
	}
}

public void AddItem (InventoryItem item)
{
	// Fills the first empty slot, scanning row by row; when none is free it only logs, and the
	// item is not stored.
	for (int y = 0; y < inventory.length; y++)
	{
		UnityScript.Lang.Array row = (UnityScript.Lang.Array)inventory[y];
		for (int x = 0; x < row.length; x++)
		{
			if (row[x] == null)
			{
				row[x] = item;
				return;
			}
		}
	}
	
	Debug.Log ("Inventory is full");
}

public void DrawLootWindow()
{
	int yPos = 20;
	
	// Filled entries stack 35 pixels apart from y 20, and empty ones take no space.
	for (int i = 0; i < contentArray.Length; i++)
	{
		if (contentArray[i] != null)
		{
			if (GUI.Button (new Rect (10, yPos, 130, 30), new GUIContent ("     " + contentArray[i].itemName, contentArray[i].itemIcon)))
			{
				AddItem (contentArray[i]);
				contentArray[i] = null;
			}
			yPos += 35;
		}
	}
	
	if (GUI.Button (new Rect (25, 195, 100, 30), "Close"))
	{
		openLootWindow = false;
		openInventory = false;
	}
}


	
	
public void OpenLootWindow (LootableObject newLootableItem, InventoryItem[] newContentArray)
{
	if (currentLootableItem != newLootableItem)
	{
		// Before switching objects it gives the previous one back its content array, which may
		// have had items taken out.
		if (currentLootableItem != null)
			currentLootableItem.UpdateContentArray (contentArray);
		
		currentLootableItem = newLootableItem;
		contentArray = newContentArray;
		openLootWindow = true;
		openInventory = true;
	}
	else
	{
		// Asking again for the same object toggles the window and opens the inventory along with
		// it.
		openLootWindow = !openLootWindow;
		if (openLootWindow)
			openInventory = true;
	}
}
}
