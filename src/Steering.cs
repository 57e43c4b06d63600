/*
 * Steering forces that each return a vector to add to the current heading, not a new direction.
 * Seek and Flee subtract the current velocity from the desired one. Wander jitters a displacement
 * the caller keeps between calls. RunAwayFromBorder pushes toward the centre, weighted by how
 * close the unit is to the edge.
 */
using UnityEngine;

public static class Steering
{
    private const float BorderMargin = 0.25f;

    public static Vector2 Seek(Vector2 currentDirection, Vector2 target, Vector2 position, float speed)
    {
        Vector2 desired = (target - position).normalized * speed;
        return desired - currentDirection * speed;
    }

    public static Vector2 Flee(Vector2 currentDirection, Vector2 target, Vector2 position, float speed)
    {
        Vector2 desired = (position - target).normalized * speed;
        return desired - currentDirection * speed;
    }

    public static Vector2 Wander(Vector2 currentDirection, float circleDistance, float circleRadius, float angleChange, ref Vector2 displacement)
    {
        Vector2 circleCenter = currentDirection.normalized * circleDistance;

        // A zero displacement is seeded with a random angle; the ref parameter carries it into the
        // next call.
        if (displacement == Vector2.zero)
        {
            displacement = GameManager.DegreeToVector2(Random.Range(0f, 360f)) * circleRadius;
        }

        float change = Random.Range(-angleChange / 2f, angleChange / 2f);
        displacement = GameManager.Rotate(displacement, change).normalized * circleRadius;

        return circleCenter + displacement;
    }

    public static Vector2 RunAwayFromBorder(Vector2 currentDirection, Vector2 position, float speed)
    {
        float half = Values.Instance.AreaSize / 2f;
        float distanceToBorder = half - Mathf.Max(Mathf.Abs(position.x), Mathf.Abs(position.y));
        // The weight stays 0 until the unit is within the outer quarter of the half-size, then
        // rises to 1 at the border. For example, with half 10 and 1.25 left to the edge, 1 -
        // 1.25/2.5 = 0.5.
        float weight = Mathf.Clamp01(1f - distanceToBorder / (half * BorderMargin));

        Vector2 desired = (-position).normalized * speed;
        return (desired - currentDirection * speed) * weight;
    }
}
