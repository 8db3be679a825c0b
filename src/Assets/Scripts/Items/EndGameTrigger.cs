/*
 * Shows the end-game canvas when a collider tagged Player enters this object's 2D trigger. Nothing
 * in this class hides it again.
 */
using UnityEngine;

public class EndGameTrigger : MonoBehaviour
{
    public Canvas endGameCanvas; // Assign this in the inspector

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            endGameCanvas.gameObject.SetActive(true);
        }
    }
}
