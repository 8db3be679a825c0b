/*
 * On contact with the Player, adds the inventory item "key_" plus keyId (keyId 3 gives "key_3")
 * with its sprite and scale, then destroys itself.
 */
using UnityEngine;

public class PickableKey : MonoBehaviour
{
    public Sprite itemSprite;
    public Vector3 itemScale = Vector3.one;
    public int keyId;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            string itemId = "key_" + keyId;
            InventoryManager.Instance.AddItem(itemId, itemSprite, itemScale);
            // Destroy the key object
            Destroy(gameObject);
        }
    }
}
