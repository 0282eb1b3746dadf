/*
 * Main menu controller that wires its buttons to loading the game scene, showing settings, opening
 * the rules viewer and quitting. On start it applies the saved master volume to the audio mixer,
 * forces full screen and shows the main panel with settings hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private GameObject mainPanel;
    [SerializeField] private GameObject settingsPanel;

    [SerializeField] private Button playButton;
    [SerializeField] private Button settingsButton;
    [SerializeField] private Button rulesButton;
    [SerializeField] private Button quitButton;
    [SerializeField] private Button settingsBackButton;
    [SerializeField] private RulesMenu rulesMenu;
    [SerializeField] private AudioMixer audioMixer;

    private void Start()
    {
        playButton.onClick.AddListener(PlayGame);
        settingsButton.onClick.AddListener(OpenSettings);
        rulesButton.onClick.AddListener(OpenRules);
        quitButton.onClick.AddListener(QuitGame);
        settingsBackButton.onClick.AddListener(CloseSettings);
        // Same PlayerPrefs key and 0.6 default as SettingsMenu, so a volume chosen there is
        // restored at launch.
        float savedVolume = PlayerPrefs.GetFloat("MasterVolume", 0.6f);
        if (audioMixer != null)
        {
            // The stored value is linear; 20 times log10 turns it into decibels, so 0.6 gives
            // about -4.4 dB, and the 0.0001 floor gives -80 dB for a zero volume instead of
            // negative infinity.
            float db = Mathf.Log10(Mathf.Max(savedVolume, 0.0001f)) * 20f;
            audioMixer.SetFloat("MasterVolume", db);
        }
        Screen.fullScreen = true;
        ShowMainPanel();
    }

    private void PlayGame()
    {
        SceneManager.LoadScene("SampleScene");
    }

    private void OpenSettings()
    {
        mainPanel.SetActive(false);
        settingsPanel.SetActive(true);
    }
    private void OpenRules()
    {
        rulesMenu.Show();
    }

    private void CloseSettings()
    {
        ShowMainPanel();
    }

    private void ShowMainPanel()
    {
        mainPanel.SetActive(true);
        settingsPanel.SetActive(false);
    }

    private void QuitGame()
    {
        Application.Quit();
    }
}
