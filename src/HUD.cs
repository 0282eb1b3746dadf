/*
 * Shows health and gold, rewritten every frame, plus wave number and state text, refreshed on
 * GameManager's state-change and wave-completed events. Whenever health is at or below zero it
 * activates the game-over panel, which Start hides first.
 */
using TMPro;
using UnityEngine;

public class HUD : MonoBehaviour
{
    [SerializeField] private TMP_Text healthText;
    [SerializeField] private TMP_Text goldText;
    [SerializeField] private TMP_Text waveText;
    [SerializeField] private TMP_Text stateText;
    [SerializeField] private GameObject gameOverPanel;


    private void Start()
    {
       GameManager.Instance.OnStateChanged += UpdateUI;
       GameManager.Instance.OnWaveCompleted += UpdateUI;
        
        if (gameOverPanel != null)
        {
            gameOverPanel.SetActive(false);
        }
        // Fills the wave and state labels once, since no event has fired yet.
        UpdateUI();
    }
    private void Update()
    {
        healthText.text = $"HP: {GameManager.Instance.health}";
        goldText.text = $"Золото: {GameManager.Instance.gold}";
        // A game over in mid-wave raises no event, so the panel is shown from here too.
        ShowGameOver();
    }
    /// <summary>
    /// Adapter so the parameterless refresh can subscribe to the event that carries a GameState.
    /// </summary>
    private void UpdateUI(GameState state) => UpdateUI();
    private void UpdateUI()
    {
        waveText.text = $"Волна: {GameManager.Instance.WaveNumber}";
        // Any state outside the three known ones shows empty text.
        stateText.text = GameManager.Instance.CurrentState switch
        {
            GameState.Defense => "Режим обороны",
            GameState.Planning => "Постройка волны",
            GameState.Running => "Волна идёт",
            _ => ""
        };
        ShowGameOver();
    }
    private void ShowGameOver()
    {
        if (GameManager.Instance.health <= 0)
        {
            if (gameOverPanel != null)
            {
                gameOverPanel.SetActive(true);
            }
            
         }
    }
   
}
