/*
 * Invokes the assigned button's onClick listeners on every Space key-down, even when the button is
 * not selected or interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class TriggerButtonWithSpace : MonoBehaviour
{
    public Button buttonToTrigger;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            if (buttonToTrigger != null)
            {
                buttonToTrigger.onClick.Invoke();
            }
        }
    }
}
