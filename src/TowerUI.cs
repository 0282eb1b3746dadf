using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TowerUI : MonoBehaviour
{
    [Header("Tower Button Template")]
    [SerializeField] private Transform towerListParent;
    [SerializeField] private GameObject towerButtonPrefab;

    private void Start()
    {
        TowerBuilder.Instance.OnSelectionChanged += Refresh;
    }

    /// <summary>
    /// Clears the list, then builds one button per available tower; one the gold can't pay for
    /// can't be clicked.
    /// </summary>
    public void Refresh()
    {
        foreach (Transform child in towerListParent)
        {
            Destroy(child.gameObject);
        }

        TowerData[] towers = TowerBuilder.Instance.AvailableTowers;
        for (int i = 0; i < towers.Length; i++)
        {
            // Copied so each listener selects its own tower, not the loop's last value.
            int index = i;
            GameObject go = Instantiate(towerButtonPrefab, towerListParent);
            // The selected tower is marked with an arrow.
            string mark = index == TowerBuilder.Instance.SelectedIndex ? "> " : "";
            go.GetComponentInChildren<TMP_Text>().text = $"{mark}{towers[i].towerName} {towers[i].cost}g";
            Button button = go.GetComponent<Button>();
            button.interactable = GameManager.Instance.gold >= towers[i].cost;
            button.onClick.AddListener(() => TowerBuilder.Instance.SelectTower(index));
        }
    }

    private void OnDestroy()
    {
        if (TowerBuilder.Instance != null)
        {
            TowerBuilder.Instance.OnSelectionChanged -= Refresh;
        }
    }
}
