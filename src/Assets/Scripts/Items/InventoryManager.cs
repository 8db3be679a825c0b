using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InventoryManager : MonoBehaviour
{
    public static InventoryManager Instance { get; private set; }

    public GameObject inventoryPanel;
    public Image itemSlotTemplate; 

    // Dictionary to store the item images using their ItemId
    private Dictionary<string, Image> itemSlots = new Dictionary<string, Image>();

    /// <summary>
    /// The first instance persists across scene loads. Any later copy destroys its whole
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Clones the template under the panel and activates the clone, so the template can stay
    /// inactive and unchanged.
    /// </summary>
    public void AddItem(string itemId, Sprite itemSprite, Vector3 itemScale)
    {
        // Check if the item is already in the inventory
        if (itemSlots.ContainsKey(itemId))
        {
            // Duplicate IDs are ignored, so the first pickup's sprite and scale stay.
            return;
        }

        // Instantiate a new item slot by duplicating the existing template
        var newItemSlot = Instantiate(itemSlotTemplate, inventoryPanel.transform);

        // Set the sprite of the new item slot to the exact image of the item dropped
        newItemSlot.sprite = itemSprite;

        // Set the scale of the item based on user preference
        newItemSlot.rectTransform.localScale = itemScale;

        // Ensure the item is visible in the inventory panel
        newItemSlot.gameObject.SetActive(true);

        // Store the item slot in the dictionary with its ItemId as the key
        itemSlots[itemId] = newItemSlot;
    }

    public void RemoveItem(string itemId)
    {
        // Unknown IDs do nothing.
        if (itemSlots.TryGetValue(itemId, out Image itemSlot))
        {
            Destroy(itemSlot.gameObject);
            itemSlots.Remove(itemId);
        }
    }
}
