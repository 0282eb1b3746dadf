/*
 * Singleton holding the player's health, gold and wave number, and driving the cycle from Defense
 * to Planning to Running and back to Defense. Each transition method acts only from its expected
 * state and raises OnStateChanged, which the side panel, wave builder, spawner and HUD listen to.
 * SpendGold and AddGold raise OnGoldChanged; losing the last health point stops time.
 */
using System;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance {  get; private set; }
    public GameState CurrentState {  get; private set; }
    public int health = 100;
    public int gold = 100;
    public int WaveNumber { get; private set; }
    [SerializeField] private int waveCompleteBonus = 25;
    public event Action<GameState> OnStateChanged;
    public event Action OnWaveCompleted;
    public event Action OnGoldChanged;
    private void Awake()
    {
        // A second manager destroys itself, so Instance keeps pointing at the first one.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        // A game over stops time, and a new game must not start frozen.
        Time.timeScale = 1f;
    }
    public void StartPlanning()
    {
        if (CurrentState != GameState.Defense)
            return;
        CurrentState = GameState.Planning;
        OnStateChanged?.Invoke(CurrentState);
       
    }
    public void CancelPlanning()
    {
        if (CurrentState != GameState.Planning)
        {
            return;
        }
        CurrentState = GameState.Defense;
        OnStateChanged?.Invoke(CurrentState);
    }
    public void StartWave()
    {
        if (CurrentState != GameState.Planning)
        {
            return;
        }
        CurrentState = GameState.Running;
        // Incremented before the event, so listeners already see the new wave number.
        WaveNumber++;
        OnStateChanged?.Invoke(CurrentState);
    }
    public void EndWave()
    {
        if (CurrentState != GameState.Running)
            return;
        // The bonus is added directly without OnGoldChanged, and OnWaveCompleted fires before the
        // state event.
        gold += waveCompleteBonus;
        CurrentState = GameState.Defense;
        OnWaveCompleted?.Invoke();
        OnStateChanged?.Invoke(CurrentState);

    }
    public void deleteHealth()
    {
        health -= 1;
        Debug.Log("Минус жизнь");
        if (health <= 0) 
        {
            GameOver();
        }
    }
    private void GameOver()
    {
        Debug.Log("Игра окончена");
        // A time scale of 0 makes Time.deltaTime zero, freezing movement, spawning and bullets
        // that scale by it.
        Time.timeScale = 0;
    }
    public bool SpendGold(int amount)
    {
        // Example: gold 100 and amount 30 leave 70 and return true; amount 120 changes nothing and
        // returns false.
        if (gold >= amount)
        {
            gold -= amount;
            OnGoldChanged?.Invoke();
            return true;
        }   
        else
        {
        return false;
        }
    }
    public void AddGold(int amount)
    {
        gold += amount;
        OnGoldChanged?.Invoke();
    }
}
