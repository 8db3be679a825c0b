/*
 * Shows a prompt object while a collider tagged Player is inside this 2D trigger and hides it when
 * that collider leaves. The prompt starts hidden.
 */
using UnityEngine;

public class InteractionPrompt : MonoBehaviour
{
    public GameObject interactionPromptContainer;

    void Start()
    {
        interactionPromptContainer.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            interactionPromptContainer.SetActive(true);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            interactionPromptContainer.SetActive(false);
        }
    }
}
