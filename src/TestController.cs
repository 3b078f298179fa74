/*
 * Each Fire1 press aims from projectileOrigin toward the mouse, spawns a TestProjectile 1.5 units
 * out along that line and passes it the aim angle in degrees.
 */
using UnityEngine;

public class TestController : MonoBehaviour
{
    public GameObject projectile;
    public Transform projectileOrigin;
    
    private void Start()
    {
        
    }


    private void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            var direction = (Vector2)mousePos - (Vector2) projectileOrigin.position;
            // Atan2 gives -180 to 180 degrees. For example, a mouse straight above the origin
            // gives 90.
            var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // Rotating the unit right vector by the angle and scaling it by 1.5 puts the spawn
            // point on the aim line, clear of the origin.
            var spawnPos = (Vector2)projectileOrigin.position + (Vector2)(Quaternion.AngleAxis(angle, Vector3.forward) * Vector2.right * 1.5f);
            
            var go = Instantiate(projectile, spawnPos, Quaternion.identity);
            go.GetComponent<TestProjectile>().angle = angle;
        }
    }
}
