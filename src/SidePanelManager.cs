/*
 * Side panel that switches its content with the game state: tower content and the play button in
 * Defense, wave content with go and cancel buttons in Planning, and all of them hidden while a
 * wave runs. Its buttons drive GameManager's transitions, and the gold label is rewritten every
 * frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SidePanelManager : MonoBehaviour
{
    [Header("Content")]
    [SerializeField] private GameObject towerContent;
    [SerializeField] private GameObject waveContent;

    [Header("Navigation")]
    [SerializeField] private Button playButton;
    [SerializeField] private Button goButton;
    [SerializeField] private Button cancelButton;
    [Header("Info")]
    [SerializeField] private TMP_Text goldText;
    [SerializeField] private TowerUI towerUI;

    private void Start()
    {
        GameManager.Instance.OnStateChanged += HandleStateChanged;

        playButton.onClick.AddListener(() => GameManager.Instance.StartPlanning());
        goButton.onClick.AddListener(OnGo);
        cancelButton.onClick.AddListener(() => GameManager.Instance.CancelPlanning());

        // Applies the current state once, since no event fires for the state the game is already
        // in.
        HandleStateChanged(GameManager.Instance.CurrentState);
    }

    private void HandleStateChanged(GameState state)
    {
        towerContent.SetActive(state == GameState.Defense);
        waveContent.SetActive(state == GameState.Planning);

        playButton.gameObject.SetActive(state == GameState.Defense);
        goButton.gameObject.SetActive(state == GameState.Planning);
        cancelButton.gameObject.SetActive(state == GameState.Planning);
        if (state == GameState.Defense)
        {
            towerUI.Refresh();
        }
    }

    private void OnGo()
    {
        // Checked before spending, so an empty wave costs nothing; gold is taken before StartWave
        // moves the game to Running.
        if (!WaveBuilder.Instance.HasEnemies())
        {
            return;
        }
        if (!GameManager.Instance.SpendGold(WaveBuilder.Instance.TotalCost))
        {
            return;
        }
        GameManager.Instance.StartWave();
    }

    private void Update()
    {
        if (goldText != null)
        {
            goldText.text = $"Золото: {GameManager.Instance.gold}";
        }
    }
    private void OnDestroy() 
    { 
        playButton.onClick.RemoveAllListeners();
        goButton.onClick.RemoveAllListeners();
        cancelButton.onClick.RemoveAllListeners();
        // GameManager may already be destroyed when this panel is torn down.
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnStateChanged -= HandleStateChanged;
        }
    }
}
