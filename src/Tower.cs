using UnityEngine;

public class Tower : MonoBehaviour
{
    private TowerData data;
    private float cooldown;

    /// <summary>
    /// Stats come from the asset, as the builder hands it over when the tower is placed.
    /// </summary>
    public void Init(TowerData towerData)
    {
        data = towerData;
    }
    private void Update()
    {
        if (data == null)
        {
            return;
        }
        cooldown -= Time.deltaTime;
        if (cooldown > 0f)
        {
            return;
        }
        EnemyHealth target = FindTarget();
        // Without a target the tower stays ready and fires as soon as an enemy comes in range.
        if (target == null)
        {
            return;
        }
        GameObject bullet = Instantiate(data.bulletPrefab, transform.position, Quaternion.identity);
        bullet.GetComponent<Bullet>().Init(target.transform);
        cooldown = 1f / data.fireRate;
    }
    private EnemyHealth FindTarget()
    {
        foreach (EnemyHealth enemy in FindObjectsOfType<EnemyHealth>())
        {
            if (Vector3.Distance(transform.position, enemy.transform.position) <= data.range)
            {
                return enemy;
            }
        }
        return null;
    }
}
