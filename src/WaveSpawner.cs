/*
 * Spawns the wave when the game enters Running: it expands WaveBuilder's entries into one queue
 * item per enemy, releases them at the first waypoint at fixed intervals, and calls
 * GameManager.EndWave once every queued enemy has spawned and none remain alive. Each spawned
 * enemy gets the path, its speed and its EnemyType stats right after instantiation.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveSpawner : MonoBehaviour
{
    [SerializeField] private Transform[] waypoints;
    [SerializeField] private float spawnInterval = 1.5f;
    [SerializeField] private float delayBeforeFirstSpawn = 1f;
    private Queue<EnemySpawnEntry> spawnQueue = new Queue<EnemySpawnEntry>();
    private List<GameObject> aliveEnemies = new List<GameObject>();
    private float timer;
    private int spawnedTotal;
    private int totalToSpawn;
    private bool spawning;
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
        if (state == GameState.Running)
        {
            BeginWave();
        }
    }
    private void BeginWave()
    {
        List<EnemySpawnEntry> wave = WaveBuilder.Instance.BuildWave();
        spawnQueue.Clear();
        spawnedTotal = 0;
        totalToSpawn = 0;

        foreach (EnemySpawnEntry entry in wave)
        {
            for (int i = 0; i < entry.count; i++)
            {
                // The same entry object is queued once per enemy it stands for.
                spawnQueue.Enqueue(entry);
                totalToSpawn++;
            }
        }
        // Starting below zero delays the first spawn: with delay 1 and interval 1.5 it appears 2.5
        // s after the wave starts, then one every 1.5 s.
        timer = -delayBeforeFirstSpawn;
        spawning = true;
    }

    private void Update()
    {
        if (!spawning)
        {
            return;
        }
        timer += Time.deltaTime;
        // At most one enemy spawns per frame.
        if (timer >= spawnInterval && spawnQueue.Count > 0)
        {
            SpawnNext();
            timer = 0f;
        }
        // Destroyed enemies compare equal to null, which also drops those that reached the path
        // end without raising OnDied.
        aliveEnemies.RemoveAll(e => e == null);
        // With an empty wave totalToSpawn is 0, so the wave ends on the first Update.
        if (spawnedTotal >= totalToSpawn && aliveEnemies.Count == 0)
        {
            spawning = false;
            GameManager.Instance.EndWave();
        }
    }
    private void SpawnNext()
    {
        EnemySpawnEntry entry = spawnQueue.Dequeue();
        GameObject go = Instantiate(
            entry.type.prefab,
            waypoints[0].position,
            Quaternion.identity
        );
        EnemyMover mover = go.GetComponent<EnemyMover>();
        if (mover != null)
        {
            mover.waypoints = waypoints;
            mover.speed = entry.type.speed;
        }
        EnemyHealth enemyHealth = go.GetComponent<EnemyHealth>();
        if (enemyHealth != null)
        {
            enemyHealth.Init(entry.type);
        }
        aliveEnemies.Add(go);
        spawnedTotal++;
        if (enemyHealth != null)
        {
            enemyHealth.OnDied += () => aliveEnemies.Remove(go);
        }

    }
    private void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnStateChanged -= HandleStateChanged;
        }
           
    }
}
