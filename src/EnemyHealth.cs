/*
 * Tracks an enemy's hit points and, on the killing hit, pays gold scaled by how far along the path
 * it got, raises OnDied and destroys the enemy. Init, called by the spawner right after
 * instantiation, replaces the serialized defaults with the EnemyType values.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour
{
    [SerializeField] private int maxHealth = 3;
    [SerializeField] private int baseGoldReward = 10;
    int health;
   
    private EnemyMover mover;
    public event System.Action OnDied;
    private void Awake()
    {
        health = maxHealth;
    }
    public void Init(EnemyType type)
    {
        maxHealth = type.maxHealth;
        baseGoldReward = type.goldReward;
        health = maxHealth;
        mover = GetComponent<EnemyMover>();
    }
    public void TakeDamage(int dmg)
    {
        // A killed enemy lasts until the frame's end; later hits in that frame must not pay again.
        if (health <= 0)
        {
            return;
        }
        health -= dmg;
       
        if (health <= 0)
        {
            float progress = mover != null ? mover.GetPathProgress() : 1f;
            // Base times progress times two: base 10 at progress 0.5 pays 10, while no mover means
            // progress 1 and pays 20.
            int reward = (int)(baseGoldReward * progress * 2f);
            GameManager.Instance.AddGold(reward);
            OnDied?.Invoke();
            Destroy(gameObject);
        }
    }
}
