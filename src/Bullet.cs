/*
 * Homing projectile: each frame it moves toward the target given to Init, and once within 0.2
 * units it damages that target's EnemyHealth, if it has one, and destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] private float speed = 20f;
    [SerializeField] private int damage = 1;

    private Transform target;

    public void Init(Transform t)
    {
        target = t;
    }
    private void Update()
    {
        // A destroyed target tests false, so a bullet whose enemy is gone removes itself.
        if (!target)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);


    if (Vector3.Distance(transform.position, target.position) < 0.2f)
    {
        target.GetComponent<EnemyHealth>()?.TakeDamage(damage);
        Destroy(gameObject);
    }
}
}
