/*
 * Walks an enemy along the waypoint array at a fixed speed, counting the distance moved so
 * GetPathProgress can report it as a fraction of the whole path. Reaching the last waypoint costs
 * the player one health and destroys the enemy. The spawner sets waypoints and speed right after
 * instantiating, so they are in place before Start measures the path.
 */
using UnityEngine;

public class EnemyMover : MonoBehaviour
{
    public Transform[] waypoints;
    public float speed = 1f;
    private int currentPoint;
    private float totalPathLength;
    private float distanceTraveled;

    public float GetPathProgress()
    {
        // Before Start has measured the path, or with fewer than two waypoints, progress reads 0.
        if (totalPathLength <= 0f)
        {
            return 0f;
        }
        return distanceTraveled / totalPathLength;
    }

    void Start()
    {
        totalPathLength = CalculatePathLength();
    }

    private float CalculatePathLength()
    {
        float length = 0f;
        if (waypoints == null || waypoints.Length < 2)
        {
            return length;
        }
        for (int i = 0; i < waypoints.Length - 1; i++)
        {
            length += Vector3.Distance(waypoints[i].position, waypoints[i + 1].position);
        }
        return length;
    }

    void Update()
    {
        if (waypoints == null || currentPoint >= waypoints.Length)
        {
            return;
        }
        float step = speed * Time.deltaTime;
        transform.position = Vector3.MoveTowards(transform.position, waypoints[currentPoint].position, step);
        // The full step is counted even on a frame where MoveTowards stops at the waypoint.
        distanceTraveled += step;
        // Within 0.1 units counts as arrived; movement toward the next waypoint begins on the
        // following frame.
        if (Vector3.Distance(transform.position, waypoints[currentPoint].position) < 0.1f)
        {
            currentPoint++;
            if (currentPoint >= waypoints.Length)
            {
                // An enemy that walks the whole path costs the player one health.
                GameManager.Instance.deleteHealth();
                Destroy(gameObject);
            }
        }
    }
}
