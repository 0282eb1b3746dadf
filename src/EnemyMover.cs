using UnityEngine;

public class EnemyMover : MonoBehaviour
{
    [SerializeField] public float speed = 1f;
    [SerializeField] public Transform[] waypoints;

    private int index = 0;

    private void Update()
    {
        if (index >= waypoints.Length)
        {
            return;
        }

        Transform target = waypoints[index];
        Vector3 position = transform.position;
        Vector3 targetPosition = target.position;
        float step = speed * Time.deltaTime;

        transform.position = Vector3.MoveTowards(position, targetPosition, step);

        // Advances once within about 0.22 units (squared distance 0.05), so float error at the
        // waypoint can't stall the enemy.
        if (Vector3.SqrMagnitude(transform.position - targetPosition) <= 0.05f)
        {
            index++;
        }
    }
    /// <summary>
    /// Fraction of waypoints passed, 0 to 1; with 5 waypoints and index 2 this is 0.4.
    /// </summary>
    public float GetPathProgress()
    {
        return (float)index / waypoints.Length;
    }
}
