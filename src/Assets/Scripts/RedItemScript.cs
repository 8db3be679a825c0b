/*
 * Adds this object's item to the inventory singleton by itemId with its sprite and scale, then
 * destroys the object. RedDialogue calls it when option 1 is chosen.
 */
using UnityEngine;

public class RedItemScript : MonoBehaviour
{
    public string itemId;
    public Sprite itemSprite;
    public Vector3 itemScale = Vector3.one;

    public void AddItemToInventory()
    {
        InventoryManager.Instance.AddItem(itemId, itemSprite, itemScale);
        Destroy(gameObject);
    }
}
