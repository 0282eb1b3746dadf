/*
 * One row of the wave-building list for a single enemy type: it shows the type's name and cost,
 * routes its add and remove buttons to WaveBuilder, and refreshes its count whenever WaveBuilder
 * raises OnWaveChanged. WaveUI calls Setup right after instantiating the row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WaveRow : MonoBehaviour
{
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private TMP_Text countText;
    [SerializeField] private TMP_Text costText;
    [SerializeField] private Button addButton;
    [SerializeField] private Button removeButton;

    private EnemyType enemyType;

    public void Setup(EnemyType type)
    {
        enemyType = type;
        nameText.text = type.enemyName;
        costText.text = $"{type.cost}g";
        addButton.onClick.AddListener(() => WaveBuilder.Instance.AddEnemy(enemyType));
        removeButton.onClick.AddListener(() => WaveBuilder.Instance.RemoveEnemy(enemyType));
        WaveBuilder.Instance.OnWaveChanged += UpdateCount;
        UpdateCount();
    }
    private void UpdateCount()
    {
        int count = WaveBuilder.Instance.GetCount(enemyType);
        countText.text = count.ToString();
    }
    private void OnDestroy()
    {
        addButton.onClick.RemoveAllListeners();
        removeButton.onClick.RemoveAllListeners();
        if (WaveBuilder.Instance != null)
        { 
            // Unsubscribing stops the builder's event from calling into a destroyed row.
            WaveBuilder.Instance.OnWaveChanged -= UpdateCount;
        }
    }
}
