using UnityEngine;

public enum Direction { Up, Down, Left, Right }

/// <summary>
/// Reads the pointer each frame: pressed at one point and released at another is a swipe along the
/// longer axis. A swipe is seen for the frame of the release only.
/// </summary>
public class SwipeManager : MonoBehaviour
{
    public float minSwipeDistance = 50;

    private static bool swipeLeft, swipeRight, swipeUp, swipeDown;
    private Vector3 startPosition;

    public static bool IsSwipingLeft() { return swipeLeft; }
    public static bool IsSwipingRight() { return swipeRight; }
    public static bool IsSwipingUp() { return swipeUp; }
    public static bool IsSwipingDown() { return swipeDown; }

    void Update()
    {
        swipeLeft = swipeRight = swipeUp = swipeDown = false;
        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Vector3 delta = Input.mousePosition - startPosition;
            // Shorter drags are taps.
            if (Mathf.Abs(delta.x) < minSwipeDistance && Mathf.Abs(delta.y) < minSwipeDistance)
            {
                return;
            }
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                swipeRight = delta.x > 0;
                swipeLeft = delta.x < 0;
            }
            else
            {
                swipeUp = delta.y > 0;
                swipeDown = delta.y < 0;
            }
        }
    }
}
