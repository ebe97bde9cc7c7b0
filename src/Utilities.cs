/*
 * A singleton helper that draws a red debug line between two points for 0.2 seconds.
 */
using UnityEngine;

public class Utilities : Singleton<Utilities>
{
    public void DrawLineBetweenTwoPoints(Vector2 point1, Vector2 point2)
    {
        Debug.DrawLine(point1, point2, Color.red, 0.2f);
    }
}
