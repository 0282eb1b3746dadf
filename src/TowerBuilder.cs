/*
 * Singleton holding the towers the player can build and the current selection. SelectTower changes
 * the index and raises OnSelectionChanged; Build checks affordability, takes the cost through
 * GameManager and spawns the tower prefab, handing it its TowerData.
 */
using UnityEngine;

public class TowerBuilder : MonoBehaviour
{
    public static TowerBuilder Instance { get; private set; }
    [SerializeField] private TowerData[] availableTowers;

    public TowerData[] AvailableTowers => availableTowers; 
    public int SelectedIndex { get; private set; }
    public TowerData SelectedTower
    {
        get
        {
            // Null when the array is missing or too short, e.g. an empty array with the default
            // index 0.
            if (availableTowers == null || availableTowers.Length <= SelectedIndex) return null;
            return availableTowers[SelectedIndex];
        }
    }
    public event System.Action OnSelectionChanged;
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
    public void SelectTower(int index)
    {
        // Out-of-range indexes are ignored, keeping the previous selection and raising no event.
        if (availableTowers == null || index < 0 || index >= availableTowers.Length)
        {
            return;
        }
        SelectedIndex = index;
        OnSelectionChanged?.Invoke();
    }
    public bool CanAfford()
    {
        TowerData tower = SelectedTower;
        if (tower == null)
        {
            return false;
        }
        return GameManager.Instance.gold >= tower.cost;
    }
    /// <summary>
    /// Places the selected tower on the spot and takes its cost; refused while gold is short.
    /// </summary>
    public void Build(Transform spot)
    {
        if (!CanAfford())
        {
            return;
        }
        TowerData tower = SelectedTower;
        GameManager.Instance.SpendGold(tower.cost);
        // Spawned at the spot's position with no rotation; the prefab needs a Tower component for
        // the next line.
        GameObject go = Instantiate(tower.prefab, spot.position, Quaternion.identity);
        go.GetComponent<Tower>().Init(tower);
    }
}
