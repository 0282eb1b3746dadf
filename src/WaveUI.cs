/*
 * Builds the wave-planning list, one WaveRow per available enemy type, and shows the wave's total
 * cost, refreshed on WaveBuilder's OnWaveChanged. Start subscribes, rebuilds the rows and writes
 * the initial total.
 */
using TMPro;
using UnityEngine;

public class WaveUI : MonoBehaviour
{
    [Header("Enemy Row Template")]
    [SerializeField] private Transform enemyListParent;
    [SerializeField] private GameObject enemyRowPrefab;

    [Header("Info")]
    [SerializeField] private TMP_Text totalCostText;

    private void Start()
    {
        WaveBuilder.Instance.OnWaveChanged += UpdateUI;
        CreateRows();
        UpdateUI();
    }

    private void CreateRows()
    {
        // Удаляем дочерние объекты вручную — OK в Unity, если доставаешь их нормально
        foreach (Transform child in enemyListParent)
        {
            // Destroy takes effect at the end of the frame, so old rows still exist while the new
            // ones are added.
            Destroy(child.gameObject);
        }

        foreach (EnemyType type in WaveBuilder.Instance.AvailableTypes)
        {
            GameObject go = Instantiate(enemyRowPrefab, enemyListParent);
            WaveRow row = go.GetComponent<WaveRow>();
            row.Setup(type);
        }
    }

    private void UpdateUI()
    {
        totalCostText.text = $"Итого: {WaveBuilder.Instance.TotalCost}";
    }

    private void OnDestroy()
    {
        if (WaveBuilder.Instance != null)
        {
            WaveBuilder.Instance.OnWaveChanged -= UpdateUI;
        }

    }
}
