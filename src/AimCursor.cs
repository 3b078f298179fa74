/*
 * Keeps one static AimCursor and turns the crosshair aim line toward a world point.
 */
using UnityEngine;

public class AimCursor : MonoBehaviour
{
    public static AimCursor aimCursor;
    Vector2 mousePos;
    Vector3 screenPos;

    void Singelton()
    {
        if (!aimCursor)
        {
            aimCursor = this;
        }
        else if (aimCursor != this)
        {
            Destroy(gameObject);
        }
    }

    private void Awake()
    {
        Singelton();
    }

    //Rotating the Crosshair aim line towards the target
    public void RotateToTarget(Vector2 target)
    {
        // Atan2 measures the angle from the x axis, and subtracting 90 lines up the sprite's up
        // axis, so a target straight above gives 90 - 90 = 0.
        transform.eulerAngles = new Vector3(0,
                                            0,
                                            Mathf.Atan2(target.y - transform.position.y, target.x - transform.position.x) * Mathf.Rad2Deg - 90);
    }

   
}
