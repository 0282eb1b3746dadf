/*
 * Settings panel that fills the resolution dropdown from Screen.resolutions, mirrors the current
 * full-screen flag and restores the saved master volume, then applies each later change to the
 * screen or audio mixer. Volume is stored in PlayerPrefs under the key MainMenu reads at startup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;


public class SettingsMenu : MonoBehaviour
{
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] private Slider masterSlider;
    [SerializeField] private TMP_Text masterValueText;
    [SerializeField] private Toggle fullscreenToggle;
    [SerializeField] private TMP_Dropdown resolutionDropdown;

    private Resolution[] resolutions;

    private void Start()
    {
        // Kept so a dropdown index maps back to a resolution; options are added in the same order.
        resolutions = Screen.resolutions;
       
        resolutionDropdown.ClearOptions();
        List<string> options = new List<string>();

        int currentResolutionIndex = 0;
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + " x " + resolutions[i].height;
            options.Add(option);



            // If several entries share the current width and height, the last of them is selected.
            if (resolutions[i].width == Screen.currentResolution.width && resolutions[i].height == Screen.currentResolution.height)
            {
                currentResolutionIndex = i;
            }
        }
        resolutionDropdown.AddOptions(options);
        // The value is set before the listener is added, so the initial selection does not call
        // SetResolution.
        resolutionDropdown.value = currentResolutionIndex;
        resolutionDropdown.RefreshShownValue();
        resolutionDropdown.onValueChanged.AddListener(OnResolutionChanged);

        // Same order here: syncing the toggle does not itself change full screen.
        fullscreenToggle.isOn = Screen.fullScreen;
        fullscreenToggle.onValueChanged.AddListener(OnFullscreenToggled);

        // This listener is added before the value is set, so a saved volume that differs from the
        // slider's value runs OnMasterVolumeChanged and writes that value back to the mixer and
        // PlayerPrefs.
        masterSlider.onValueChanged.AddListener(OnMasterVolumeChanged);
        float savedVolume = PlayerPrefs.GetFloat("MasterVolume", 0.6f);
        masterSlider.value = savedVolume;
        UpdateVolumeText(savedVolume);
    }
    private void OnDestroy()
    {
        masterSlider.onValueChanged.RemoveListener(OnMasterVolumeChanged);
        fullscreenToggle.onValueChanged.RemoveListener(OnFullscreenToggled);
        resolutionDropdown.onValueChanged.RemoveListener(OnResolutionChanged);
    }
    private void OnMasterVolumeChanged(float value)
    {
        if (audioMixer != null)
        {
            float db = Mathf.Log10(Mathf.Max(value, 0.0001f)) * 20f;
            audioMixer.SetFloat("MasterVolume", db);
        }
        PlayerPrefs.SetFloat("MasterVolume", value);
        UpdateVolumeText(value);
    }
    private void UpdateVolumeText(float value)
    {
        if (masterValueText != null)
        {
            // A value of 0.6 shows as 60%.
            masterValueText.text = Mathf.RoundToInt(value * 100f) + "%";
        }
    }
    private void OnFullscreenToggled(bool IsFullscreen) 
    {
        Screen.fullScreen = IsFullscreen;
    }
    private void OnResolutionChanged(int index)
    {
        Resolution selected = resolutions[index];
        // Keeps whatever full-screen mode is current.
        Screen.SetResolution(selected.width, selected.height, Screen.fullScreen);
    }
}
