/*
 * Builds a fixed catalogue of twenty named items, each paired with one of twenty icon textures
 * assigned in the Inspector, and hands out random picks from it. Start builds the catalogue that
 * NewLootContent draws from, so it has to have run first. LootableObject calls NewLootContent to
 * fill a container the first time it is looted.
 */
using System;

[System.Serializable]
public class LootTable
	: UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Icon fields 01 to 20 are matched by number to catalogue slots 0 to 19 in Start; a field left
	/// unassigned gives that item a null icon.
	/// </summary>
	public UnityEngine.Texture2D iconTexture01;

	public UnityEngine.Texture2D iconTexture02;

	public UnityEngine.Texture2D iconTexture03;

	public UnityEngine.Texture2D iconTexture04;

	public UnityEngine.Texture2D iconTexture05;

	public UnityEngine.Texture2D iconTexture06;

	public UnityEngine.Texture2D iconTexture07;

	public UnityEngine.Texture2D iconTexture08;

	public UnityEngine.Texture2D iconTexture09;

	public UnityEngine.Texture2D iconTexture10;

	public UnityEngine.Texture2D iconTexture11;

	public UnityEngine.Texture2D iconTexture12;

	public UnityEngine.Texture2D iconTexture13;

	public UnityEngine.Texture2D iconTexture14;

	public UnityEngine.Texture2D iconTexture15;

	public UnityEngine.Texture2D iconTexture16;

	public UnityEngine.Texture2D iconTexture17;

	public UnityEngine.Texture2D iconTexture18;

	public UnityEngine.Texture2D iconTexture19;

	public UnityEngine.Texture2D iconTexture20;

	/// <summary>
	/// Public, but Start replaces whatever it holds with a new twenty-slot array, so values set
	/// elsewhere before Start are lost.
	/// </summary>
	public InventoryItem[] lootArray;

	public void Start()
	{
		// Size twenty matches the twenty names and twenty icon fields below; index 19 is the
		// highest slot written.
		this.lootArray = new InventoryItem[20];
		for (int index = 0; index < this.lootArray.Length; index++)
		{
			// Each slot gets a fresh instance here before its name and icon are set in the two
			// blocks below.
			this.lootArray[index] = new InventoryItem();
		}
		// Names and icons are set in two parallel blocks; slot n gets icon field n+1, so Axe at
		// slot 0 shows iconTexture01.
		this.lootArray[0].itemName = "Axe";
		this.lootArray[1].itemName = "Belt";
		this.lootArray[2].itemName = "Boots";
		this.lootArray[3].itemName = "Shoes";
		this.lootArray[4].itemName = "Box";
		this.lootArray[5].itemName = "Cask";
		this.lootArray[6].itemName = "Steel Chain";
		this.lootArray[7].itemName = "Bronze Chain";
		this.lootArray[8].itemName = "Crown";
		this.lootArray[9].itemName = "Water";
		this.lootArray[10].itemName = "Wine";
		this.lootArray[11].itemName = "Gloves";
		this.lootArray[12].itemName = "Hood";
		this.lootArray[13].itemName = "Backpack";
		this.lootArray[14].itemName = "Pouch";
		this.lootArray[15].itemName = "Bag";
		this.lootArray[16].itemName = "Book";
		this.lootArray[17].itemName = "Trousers";
		this.lootArray[18].itemName = "Potion";
		this.lootArray[19].itemName = "Staff";
		this.lootArray[0].itemIcon = this.iconTexture01;
		this.lootArray[1].itemIcon = this.iconTexture02;
		this.lootArray[2].itemIcon = this.iconTexture03;
		this.lootArray[3].itemIcon = this.iconTexture04;
		this.lootArray[4].itemIcon = this.iconTexture05;
		this.lootArray[5].itemIcon = this.iconTexture06;
		this.lootArray[6].itemIcon = this.iconTexture07;
		this.lootArray[7].itemIcon = this.iconTexture08;
		this.lootArray[8].itemIcon = this.iconTexture09;
		this.lootArray[9].itemIcon = this.iconTexture10;
		this.lootArray[10].itemIcon = this.iconTexture11;
		this.lootArray[11].itemIcon = this.iconTexture12;
		this.lootArray[12].itemIcon = this.iconTexture13;
		this.lootArray[13].itemIcon = this.iconTexture14;
		this.lootArray[14].itemIcon = this.iconTexture15;
		this.lootArray[15].itemIcon = this.iconTexture16;
		this.lootArray[16].itemIcon = this.iconTexture17;
		this.lootArray[17].itemIcon = this.iconTexture18;
		this.lootArray[18].itemIcon = this.iconTexture19;
		this.lootArray[19].itemIcon = this.iconTexture20;
	}

	/// <summary>
	/// Returns a new array of items chosen independently of each other, so the same catalogue item
	/// can appear more than once. The argument is not read.
	/// </summary>
	public InventoryItem[] NewLootContent(LootableObject thisLootableItem)
	{
		// Integer Random.Range excludes its upper bound, so Range(1, 6) gives a length from 1 to
		// 5.
		InventoryItem[] content = new InventoryItem[UnityEngine.Random.Range(1, 6)];
		for (int index = 0; index < content.Length; index++)
		{
			// Range(0, 20) yields 0 to 19, which covers every valid index.
			content[index] = this.lootArray[UnityEngine.Random.Range(0, this.lootArray.Length)];
		}
		return content;
	}
}
