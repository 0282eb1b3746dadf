/*
 * Asset describing a buildable tower: its prefab, bullet prefab, gold cost, range and fire rate.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TowerData", menuName = "TD/TowerData")]
public class TowerData : ScriptableObject
{
    public string towerName;
    public GameObject prefab;
    public GameObject bulletPrefab;

    public int cost = 10;
    public float range = 5f;
    public float fireRate = 1f;   
}
