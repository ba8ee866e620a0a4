/*
 * This keeps the player's items in seven lists, one per item category, where each entry pairs an
 * item with a quantity. GetListByItemType is the single routing point: AddItem, RemoveItem,
 * GetItemQuantity and LoadGame all pick their list through it by testing the item's runtime type.
 * Awake creates the lists, so it must run before any of these. Saving flattens every list into one
 * save list, and loading routes each saved entry back by type.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    /// <summary>
    /// InitStartSetup adds each of these prefabs' BaseItem component once.
    /// </summary>
    public List<GameObject> StartingItems;

    public List<InventoryItem> CombatConsumables
    {
        get;
        protected set;
    }

    public List<InventoryItem> Consumables
    {
        get;
        protected set;
    }

    public List<InventoryItem> Equipment
    {
        get;
        protected set;
    }

    public List<InventoryItem> Keys
    {
        get;
        protected set;
    }

    public List<InventoryItem> Uniques
    {
        get;
        protected set;
    }

    public List<InventoryItem> Eggs
    {
        get;
        protected set;
    }

    public List<InventoryItem> CraftMaterials
    {
        get;
        protected set;
    }

    private void Awake()
    {
        Equipment = new List<InventoryItem>();
        Keys = new List<InventoryItem>();
        Uniques = new List<InventoryItem>();
        CombatConsumables = new List<InventoryItem>();
        Eggs = new List<InventoryItem>();
        CraftMaterials = new List<InventoryItem>();
        Consumables = new List<InventoryItem>();
    }

    /// <summary>
    /// Matches entries by item reference and returns the first one's quantity, or 0 when the item
    /// is not held.
    /// </summary>
    public int GetItemQuantity(BaseItem item)
    {
        List<InventoryItem> list = GetListByItemType(item);
        foreach (InventoryItem inventoryItem in list)
        {
            if (inventoryItem.Item == item)
            {
                return inventoryItem.Quantity;
            }
        }
        return 0;
    }

    public void InitStartSetup()
    {
        // It does not clear first, and a prefab listed twice stacks into one entry of quantity 2.
        foreach (GameObject itemGo in StartingItems)
        {
            AddItem(itemGo.GetComponent<BaseItem>(), 1);
        }
    }

    public void Clear()
    {
        CombatConsumables.Clear();
        Consumables.Clear();
        Equipment.Clear();
        Keys.Clear();
        Uniques.Clear();
        Eggs.Clear();
        CraftMaterials.Clear();
    }

	private void Start()
	{
	}
	
	private void Update()
	{
	}

    public void AddItem(BaseItem item, int quantity = 1)
    {
        AddItemToList(GetListByItemType(item), item, quantity);
    }

    /// <summary>
    /// One pass both looks for an existing entry and tracks insertIndex, the last position whose
    /// item ranks above the new one. A new entry goes right after that position, or at the front
    /// when nothing ranks above it.
    /// </summary>
    private void AddItemToList(List<InventoryItem> list, BaseItem item, int quantity = 1)
    {
        int insertIndex = -1;
        for (int i = 0; i < list.Count; ++i)
        {
            // The cast of item holds because GetListByItemType sends every Equipment, and only
            // Equipment, to the list that holds Equipment entries.
            Equipment itemEquipment = list[i].Item as Equipment;
            if (itemEquipment != null)
            {
                if (itemEquipment.GetUpgradeLevel() > ((Equipment)item).GetUpgradeLevel())
                {
                    insertIndex = i;
                }
            }

            Food itemFood = list[i].Item as Food;
            if (itemFood != null)
            {
                if (item is Food)
                {
                    if (itemFood.Level > ((Food)item).Level)
                    {
                        insertIndex = i;
                    }
                }
                else
                {
                    // Any Food entry ranks above a non-Food item, so non-Food items land after the
                    // last Food.
                    insertIndex = i;
                }
            }

            // An existing entry only gains quantity and keeps its position.
            if (list[i].Item == item)
            {
                list[i].Quantity += quantity;
                return;
            }
        }

        InventoryItem newInventoryItem = new InventoryItem();
        newInventoryItem.Item = item;
        newInventoryItem.Quantity = quantity;

        // do insertion sort
        if (insertIndex != -1)
        {
            // Equipment ends up in descending upgrade order: with levels [3,2,1], a new level 2
            // gets insertIndex 0 and gives [3,2,2,1], while a new level 4 finds none higher and
            // goes to the front.
            list.Insert(insertIndex + 1, newInventoryItem);
        }
        else
        {
            list.Insert(0, newInventoryItem);
        }
    }

    /// <summary>
    /// The first matching test wins, so a more derived category type must be tested before its
    /// base; an item of none of these types gets null.
    /// </summary>
    private List<InventoryItem> GetListByItemType(BaseItem item)
    {
        if (item is Equipment)
        {
            return Equipment;
        }
        else if (item is KeyItem)
        {
            return Keys;
        }
        else if (item is UniqueItem)
        {
            return Uniques;
        }
        else if (item is CombatConsumable)
        {
            return CombatConsumables;
        }
        else if (item is Egg)
        {
            return Eggs;
        }
        else if (item is CraftMaterial)
        {
            return CraftMaterials;
        }
        else if (item is Consumable)
        {
            return Consumables;
        }

        return null;
    }

    public void RemoveItem(BaseItem item, int quantity = 1)
    {
        List<InventoryItem> inventory = GetListByItemType(item);
        foreach (InventoryItem inventoryItem in inventory)
        {
            if (inventoryItem.Item == item)
            {
                // Removing at least the held amount deletes the entry rather than leaving zero or
                // a negative count; an item that is not held changes nothing.
                inventoryItem.Quantity -= quantity;

                if (inventoryItem.Quantity <= 0)
                {
                    inventory.Remove(inventoryItem);
                }

                // Returning at once after Remove keeps the foreach from continuing over the
                // modified list.
                return;
            }
        }
    }

    public bool HasUniqueItem(EUniqueItemId uniqueID)
    {
        foreach (InventoryItem item in Uniques)
        {
            if (item.Unique.ItemID == uniqueID)
            {
                return true;
            }
        }
        return false;
    }

    public InventoryItem GetKey(GameObject area)
    {
        foreach (InventoryItem key in Keys)
        {
            // Areas are compared by object reference; the cast holds because only KeyItem objects
            // are routed to Keys.
            if (((KeyItem)key.Item).Area == area)
            {
                return key;
            }
        }

        return null;
    }

    public void SaveGame(SaveGameData saveGameData)
    {
        // The entries are appended in this category order, and they are the same objects the lists
        // hold.
        saveGameData.Inventory.AddRange(CombatConsumables);
        saveGameData.Inventory.AddRange(Consumables);
        saveGameData.Inventory.AddRange(Equipment);
        saveGameData.Inventory.AddRange(Keys);
        saveGameData.Inventory.AddRange(Uniques);
        saveGameData.Inventory.AddRange(Eggs);
        saveGameData.Inventory.AddRange(CraftMaterials);
    }

    public void LoadGame(SaveGameData saveGameData)
    {
        // Entries are appended without clearing, so Clear must run first if current contents
        // should not remain; saved order is kept without re-sorting.
        foreach(InventoryItem inventoryItem in saveGameData.Inventory)
        {
            List<InventoryItem> list = GetListByItemType(inventoryItem.Item);
            list.Add(inventoryItem);
        }
    }
}
