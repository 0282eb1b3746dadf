/*
 * Singleton that records how many enemies of each type the player has put into the next wave, and
 * their running gold cost. Entering Planning resets every count to zero; AddEnemy and RemoveEnemy
 * adjust counts and TotalCost and raise OnWaveChanged for the UI. The side panel checks HasEnemies
 * and charges TotalCost, and the spawner reads BuildWave once the wave runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One enemy type and how many of it to spawn, as returned by BuildWave and queued by the spawner.
/// </summary>
[System.Serializable]
public class EnemySpawnEntry
{
    public EnemyType type;
    public int count;
}
public class WaveBuilder : MonoBehaviour
{ 
    public static WaveBuilder Instance {  get; private set; }
    [SerializeField] private EnemyType[] availableTypes;
    private Dictionary<EnemyType, int> waveCounts = new Dictionary<EnemyType, int>();


    

    public EnemyType[] AvailableTypes => availableTypes;
    public int TotalCost { get; private set; }
    public event System.Action OnWaveChanged;
   
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        
    }
    private void Start()
    {
        GameManager.Instance.OnStateChanged += HandleStateChanged;
    }
    private void OnDisable()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnStateChanged -= HandleStateChanged;
        }
    }
    private void HandleStateChanged(GameState state)
    {
        if (state == GameState.Planning)
        {
            ResetWave();
        }
    }
   
    public void ResetWave()
    {
        waveCounts.Clear();
        TotalCost = 0;
        foreach (EnemyType t in availableTypes)
        {
            // Every available type gets an explicit zero entry before the UI reads counts.
            waveCounts[t] = 0;
        }
        OnWaveChanged?.Invoke();
    }

    public void AddEnemy(EnemyType type)
    {
        // The whole wave must stay affordable: with 25 gold, TotalCost 20 and a type costing 10,
        // 25 is below 30 and the addition is refused.
        if (GameManager.Instance.gold < TotalCost + type.cost)
        {
            return;
        }
        // A type not yet in the dictionary reads as 0 here.
        waveCounts.TryGetValue(type, out int count);
        waveCounts[type] = count + 1;
        TotalCost += type.cost;
        OnWaveChanged?.Invoke();
    }
    public void RemoveEnemy (EnemyType type)
    {
        waveCounts.TryGetValue(type, out int count);
        // Nothing is removed at zero, so TotalCost never drops for a type with no enemies in the
        // wave.
        if (count <= 0)
        {
            return;
        }
        waveCounts[type] = count - 1;
        TotalCost -= type.cost;
        OnWaveChanged?.Invoke();
    }
    public int GetCount(EnemyType type)
    {
        waveCounts.TryGetValue(type, out int count);
        return count;
    }

    public List<EnemySpawnEntry> BuildWave()
    {
        List<EnemySpawnEntry> wave = new List<EnemySpawnEntry>();
        foreach (var pair in waveCounts)
        {
            // Types with a zero count are left out of the returned wave.
            if (pair.Value > 0)
            {
                wave.Add(new EnemySpawnEntry { type = pair.Key, count = pair.Value });
            }
        }
        return wave;
    }
    public bool HasEnemies()
    {
        foreach (int count in waveCounts.Values)
        {
            if (count > 0)
                return true;
        }
        return false;
    }


}
