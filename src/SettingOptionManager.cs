/*
 * Fills the settings toggles and the fps field from SettingsManager on Start, and shows the fps
 * field only while forceFps is on. It writes all values back to SettingsManager on every left
 * mouse press.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingOptionManager : MonoBehaviour
{
    [SerializeField]
    private Toggle particles;
    [SerializeField]
    private Toggle trails;
    [SerializeField]
    private Toggle instructions;
    [SerializeField]
    private Toggle forceFps;
    [SerializeField]
    private TMP_InputField inputFps;
    [SerializeField]
    private GameObject fpsInputField;

    private void Start()
    {
        Settings settings = SettingsManager.instance.GetSettings();
        particles.isOn = settings.showParticles;
        trails.isOn = settings.showTrails;
        instructions.isOn = settings.showInstructions;
        forceFps.isOn = settings.forceFps;
        inputFps.text = settings.fps.ToString();

        fpsInputField.SetActive(settings.forceFps);
    }

    private void Update()
    {
        if (forceFps.isOn)
        {
            fpsInputField.SetActive(true);
        }
        else
        {
            fpsInputField.SetActive(false);
        }

        if(Input.GetMouseButtonDown(0))
        {
            // int.Parse needs the fps field to hold a whole number; any other text throws a
            // FormatException.
            SettingsManager.instance.SetSettings(particles.isOn, trails.isOn, instructions.isOn, forceFps.isOn, int.Parse(inputFps.text));
        }
    }
}
