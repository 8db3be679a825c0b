/*
 * Runs a keyboard-driven settings panel while settingsMenuUI is active. W and S cycle the
 * selection over three controls, A and D nudge the selected slider, and Space acts only on Close.
 * The selection is shown by enabling just the matching background image. Closing the panel hides
 * it and then calls PauseMenu.CloseSettings.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    public Slider volumeSlider;
    public Slider sfxSlider;
    public Button closeButton;
    public Image volumeSliderBackground;
    public Image sfxSliderBackground;
    public Image closeButtonBackground;
    public GameObject settingsMenuUI;
    public GameObject pauseMenuUI;
    public PauseMenu pauseMenu;
    private int selectedControlIndex = 0;

    private enum ControlType
    {
        Volume,
        SFX,
        Close
    }

    /// <summary>
    /// The order of this array sets the W/S cycle order and maps selectedControlIndex to a control.
    /// </summary>
    private ControlType[] controls;

    void Start()
    {
        controls = new ControlType[] { ControlType.Volume, ControlType.SFX, ControlType.Close };
        HighlightSelectedControl();
    }

    void Update()
    {
        // Keys are read only while the panel is visible, so presses made while it is hidden leave
        // the selection and sliders unchanged.
        if (settingsMenuUI.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.W))
            {
                // The selection wraps around: W from index 0 goes to 2 (Close), and S from 2 goes
                // back to 0.
                selectedControlIndex--;
                if (selectedControlIndex < 0)
                {
                    selectedControlIndex = controls.Length - 1;
                }
                HighlightSelectedControl();
            }

            if (Input.GetKeyDown(KeyCode.S))
            {
                selectedControlIndex++;
                if (selectedControlIndex >= controls.Length)
                {
                    selectedControlIndex = 0;
                }
                HighlightSelectedControl();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                ActivateSelectedControl();
            }

            if (Input.GetKeyDown(KeyCode.A))
            {
                AdjustSliderValue(-0.1f);
            }

            if (Input.GetKeyDown(KeyCode.D))
            {
                AdjustSliderValue(0.1f);
            }
        }
    }

    private void HighlightSelectedControl()
    {
        // Only the background that matches the current control stays enabled.
        volumeSliderBackground.enabled = controls[selectedControlIndex] == ControlType.Volume;
        sfxSliderBackground.enabled = controls[selectedControlIndex] == ControlType.SFX;
        closeButtonBackground.enabled = controls[selectedControlIndex] == ControlType.Close;
    }

    private void ActivateSelectedControl()
    {
        ControlType controlType = controls[selectedControlIndex];

        switch (controlType)
        {
            // Space does nothing on a slider, because sliders change only through A and D.
            case ControlType.Volume:
            case ControlType.SFX:
                break;
            case ControlType.Close:
                CloseSettings();
                break;
        }
    }

    private void AdjustSliderValue(float value)
    {
        ControlType controlType = controls[selectedControlIndex];

        if (controlType == ControlType.Volume)
        {
            // Each key press moves the value by 0.1, and Slider clamps the value to its range. On
            // a 0 to 1 slider, ten presses of D go from 0 to 1.
            volumeSlider.value += value;
        }
        else if (controlType == ControlType.SFX)
        {
            sfxSlider.value += value;
        }
    }

    public void CloseSettings()
    {
        settingsMenuUI.SetActive(false);
        if (pauseMenu != null)
        {
            pauseMenu.CloseSettings();
        }
    }
}
