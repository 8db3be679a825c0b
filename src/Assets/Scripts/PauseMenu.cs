/*
 * Pauses the game on Escape by showing the pause panel and setting Time.timeScale to 0. While
 * paused, the player moves through three buttons with W and S and activates one with Space. The
 * selected button's Image gets full alpha and the others get zero. The settings panel replaces the
 * pause panel while it is open and blocks both Escape and menu input. Going to the main menu
 * restores the time scale, plays fade and spin animations, and loads the scene named Start in the
 * background before activating it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenuUI;
    public Button resumeButton;
    public Button settingsButton;
    public Button mainMenuButton;
    public Animator screenFadeAnimator;
    public Animator characterAnimator;
    public GameObject settingsMenuUI;
    /// <summary>
    /// Set when settings open and cleared only by W or S. After CloseSettings, Space does nothing
    /// until the player moves the selection.
    /// </summary>
    private bool delaySettingsToggle = false;
    private Button[] buttons;
    private int selectedButtonIndex = 0;
    public bool isPaused = false;

    void Start()
    {
        // The order here fixes what ActivateSelectedButton does for each index: 0 resumes, 1 opens
        // settings, 2 goes to the main menu.
        buttons = new Button[] { resumeButton, settingsButton, mainMenuButton };
        HighlightSelectedButton();
        pauseMenuUI.SetActive(false);
    }

    void Update()
    {
        // Escape is ignored while the settings panel is active; only CloseSettings returns to the
        // pause panel.
        if (Input.GetKeyDown(KeyCode.Escape) && !settingsMenuUI.activeSelf)
        {
            if (isPaused)
                Resume();
            else
                Pause();
        }

        if (isPaused && !settingsMenuUI.activeSelf)
        {
            // Up button
            if (Input.GetKeyDown(KeyCode.W))
            {
                // Wraps around: from index 0, W gives -1, which becomes 2, the last button.
                selectedButtonIndex--;
                if (selectedButtonIndex < 0)
                {
                    selectedButtonIndex = buttons.Length - 1;
                }
                HighlightSelectedButton();
                delaySettingsToggle = false;
            }

            // Down button
            if (Input.GetKeyDown(KeyCode.S))
            {
                selectedButtonIndex++;
                if (selectedButtonIndex >= buttons.Length)
                {
                    selectedButtonIndex = 0;
                }
                HighlightSelectedButton();
                delaySettingsToggle = false;
            }

            if (Input.GetKeyDown(KeyCode.Space) && !delaySettingsToggle)
            {
                ActivateSelectedButton();
                Debug.Log("Space");
            }
        }
    }

    void HighlightSelectedButton()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Only the selected button gets alpha 1. A button without an Image is left unchanged
            // by ChangeButtonAlpha.
            ChangeButtonAlpha(buttons[i], (i == selectedButtonIndex) ? 1f : 0f);
        }
    }

    void ActivateSelectedButton()
    {
        if (selectedButtonIndex == 0)
        {
            Resume();
        }
        else if (selectedButtonIndex == 1)
        {
            OpenSettings();
        }
        else if (selectedButtonIndex == 2)
        {
            GoToMainMenu();
        }
    }

    void ChangeButtonAlpha(Button button, float alpha)
    {
        Image buttonImage = button.GetComponent<Image>();
        if (buttonImage != null)
        {
            buttonImage.color = new Color(buttonImage.color.r, buttonImage.color.g, buttonImage.color.b, alpha);
        }
    }

    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        // Setting the scale back to 1 restarts physics, scaled Time.deltaTime and WaitForSeconds.
        Time.timeScale = 1f;
        isPaused = false;
    }

    void Pause()
    {
        pauseMenuUI.SetActive(true);
        Time.timeScale = 0f;
        isPaused = true;
        Debug.Log("Pause");
    }

    void OpenSettings()
    {
        pauseMenuUI.SetActive(false);
        settingsMenuUI.SetActive(true);
        // isPaused is cleared while settings are open, but Time.timeScale stays 0.
        isPaused = false;
        delaySettingsToggle = true;
        Debug.Log("Opening settings");
    }
    public void CloseSettings()
    {
        settingsMenuUI.SetActive(false);
        pauseMenuUI.SetActive(true);
        Debug.Log("CloseSetting");
        isPaused = true;
    }

    public void GoToMainMenu()
    {
        // The scale must be 1 before the coroutine starts, or its WaitForSeconds calls would never
        // finish at scale 0.
        Time.timeScale = 1f;
        StartCoroutine(StartGameRoutine());
    }

    public void SetPauseState(bool state)
    {
        isPaused = state;
    }

    IEnumerator StartGameRoutine()
    {
        pauseMenuUI.SetActive(false);

        screenFadeAnimator.SetTrigger("FadeIn");
        characterAnimator.SetTrigger("StartSpin");

        yield return new WaitForSeconds(0.3f);

        // With allowSceneActivation false, Unity holds progress at 0.9 until activation is
        // allowed, so the loop waits for loading to finish. The extra 1.5 s lets the spin play
        // before the scene switches.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Start");
        asyncLoad.allowSceneActivation = false;

        while (asyncLoad.progress < 0.9f)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1.5f);

        characterAnimator.SetTrigger("StopSpin");

        asyncLoad.allowSceneActivation = true;
    }
}
