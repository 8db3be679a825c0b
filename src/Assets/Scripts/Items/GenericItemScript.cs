using UnityEngine;
using UnityEngine.UI; 

public class GenericItemScript : MonoBehaviour
{
    public string itemId;         // Unique ID for the item (e.g., "Key_Red", "Artifact_Ancient")
    public Sprite itemSprite;     // Sprite for the item
    public Vector3 itemScale = Vector3.one; // User-defined scale for the item

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Pass the itemId and itemSprite to InventoryManager
            InventoryManager.Instance.AddItem(itemId, itemSprite, itemScale);
            // The pickup is destroyed even when InventoryManager already held this itemId and
            // skipped the add. InventoryManager.Instance must exist by then.
            Destroy(gameObject);
        }
    }
}
