/*
 * Drives a three-button main menu from the keyboard. W and S move a wrapping selection, the
 * selected button's image becomes fully opaque while the others become transparent, and Space runs
 * the selected action. All input is ignored while the settings menu object is active. Wake up
 * plays fade and spin animations and loads the Maze1 scene in the background with activation held
 * back. It then reverses the animations before letting the scene switch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuActions : MonoBehaviour
{
    public Button wakeUpButton;
    public Button settingsButton;
    public Button exitButton;
    public Animator screenFadeAnimator;
    public Animator characterAnimator;
    public GameObject settingsMenuUI;

    private int selectedButtonIndex = 0;
    private Button[] buttons;
    /// <summary>
    /// Set when settings opens. It blocks Space until the selection is moved again with W or S.
    /// </summary>
    private bool delaySettingsToggle = false;

    void Start()
    {
        buttons = new Button[] { wakeUpButton, settingsButton, exitButton };
        HighlightSelectedButton();
    }

    void Update()
    {
        if (settingsMenuUI.activeSelf)
        {
            return;
        }

        // Navigate buttons with W and S keys
        if (Input.GetKeyDown(KeyCode.W))
        {
            // Adding the length before taking the modulus keeps the index non-negative. From 0 it
            // gives (0 - 1 + 3) % 3 = 2, the last button.
            selectedButtonIndex = (selectedButtonIndex - 1 + buttons.Length) % buttons.Length;
            HighlightSelectedButton();
            delaySettingsToggle = false;
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            selectedButtonIndex = (selectedButtonIndex + 1) % buttons.Length;
            HighlightSelectedButton();
            delaySettingsToggle = false;
        }

        // Select button with Space key
        if (Input.GetKeyDown(KeyCode.Space) && !delaySettingsToggle)
        {
            ActivateSelectedButton();
        }
    }

    private void HighlightSelectedButton()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Alpha 0 makes every unselected button's image fully transparent, so only the
            // selected one can be seen.
            ChangeButtonAlpha(buttons[i], i == selectedButtonIndex ? 1f : 0f);
        }
    }

    private void ActivateSelectedButton()
    {
        if (selectedButtonIndex == 0)
            OnWakeUpClicked();
        else if (selectedButtonIndex == 1)
            OnSettingsClicked();
        else if (selectedButtonIndex == 2)
            OnExitClicked();
    }

    private void ChangeButtonAlpha(Button button, float alpha)
    {
        Image image = button.GetComponent<Image>();
        if (image != null)
        {
            // Changes only the alpha and keeps the image's colour channels.
            image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
        }
    }

    public void OnWakeUpClicked()
    {
        StartCoroutine(StartGameRoutine());
    }

    public void OnSettingsClicked()
    {
        Debug.Log("Settings clicked");
        settingsMenuUI.SetActive(true);
        delaySettingsToggle = true;
    }

    public void OnExitClicked()
    {
        Debug.Log("Exit clicked");
        Application.Quit();
    }

    private System.Collections.IEnumerator StartGameRoutine()
    {
        screenFadeAnimator.SetTrigger("FadeIn");
        characterAnimator.SetTrigger("StartSpin");
        yield return new WaitForSeconds(0.3f);
        var asyncLoad = SceneManager.LoadSceneAsync("Maze1");
        // With activation disallowed, Unity holds the load at 0.9 progress, which is the value the
        // loop below waits for.
        asyncLoad.allowSceneActivation = false;

        while (asyncLoad.progress < 0.9f)
        {
            yield return null;
        }

        // Gives the spin animation an extra 1.5 s after the scene is ready.
        yield return new WaitForSeconds(1.5f);

        characterAnimator.SetTrigger("StopSpin");
        screenFadeAnimator.SetTrigger("FadeOut");
        yield return new WaitForSeconds(0.3f);
        // Allowing activation now lets the preloaded scene replace the menu.
        asyncLoad.allowSceneActivation = true;
    }
}
