/*
 * Asset describing one enemy kind: prefab, wave cost, movement speed, maximum health and base gold
 * reward.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyType", menuName = "TD/EnemyType")]
public class EnemyType : ScriptableObject
{
    public string enemyName;
    public GameObject prefab;
    public int cost = 10;
    public float speed = 1f;
    public int maxHealth = 3;
    public int goldReward = 10;
}
