/*
 * A flying carrier that spawns a crate holding its preset power-up type at the carry point and
 * keeps it as a child. It picks a random height, faces horizontally toward Herrmann, and moves
 * along its local right each frame while bobbing within floatingRange. A Weapon trigger releases
 * the crate and switches it to climbing. Once above y = 10 it destroys itself.
 */
using UnityEngine;

public class FlyingPig : MonoBehaviour
{
    public GameObject crate;
    public Transform carryPoint;
    public PowerUp.powerUpType type;

    public float minStartYPosition;
    public float maxStartYPosition;
    public float floatingRange;
    public float floatSmoothing;
    float startingYPosition;

    GameObject currentCrate;

    public float movementSpeed;

    float floatDirection = 1;
    bool flyUp;
    // Start is called before the first frame update
    void Start()
    {
        // The height is set before the crate is spawned, so the crate appears at the final carry
        // point.
        StartingYPosition();
        FocusHerrmann();
        PickUpCrate();
    }

    // Update is called once per frame
    void Update()
    {
        Floating();
        Move();
        if (flyUp)
        {
            if(transform.position.y > 10)
            {
                Destroy(gameObject);
            }
        }
    }


    void PickUpCrate()
    {
        currentCrate = Instantiate(crate, carryPoint.position, Quaternion.identity);
        currentCrate.GetComponent<Crate>().predefinedPowerUp = type;
        currentCrate.transform.parent = transform;
    }
    void FocusHerrmann()
    {
        Vector3 target = new Vector3(Herrmann.herrmann.transform.position.x,
                                               transform.position.y,
                                               transform.position.z);
        // The target keeps the pig's own y and z, so the facing is purely left or right.
        transform.right = (target - transform.position).normalized;
    }

    void StartingYPosition()
    {
        startingYPosition = Random.Range(minStartYPosition, maxStartYPosition);
        transform.position = new Vector2(transform.position.x, startingYPosition);
    }

    void Floating()
    {
        if (!flyUp)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector2(transform.position.x, startingYPosition + (floatingRange * floatDirection)), Time.deltaTime * floatSmoothing);

            // The 0.05 margin flips direction before the easing Lerp stalls at the limit; with
            // start 3 and range 0.5 it turns down once y reaches 3.45.
            if (transform.position.y + 0.05f >= startingYPosition + floatingRange)
            {
                floatDirection = -1;
            }
            else if (transform.position.y - 0.05f <= startingYPosition - floatingRange)
            {
                floatDirection = 1;
            }
        }
        else
        {
            // Upward speed is per frame, scaled by timeScale.
            transform.Translate(Vector2.up * movementSpeed * Time.timeScale);
        }
       
    }

    void Move()
    {
        // Translate works in local space and keeps running while climbing, so the exit is
        // diagonal.
        transform.Translate(Vector2.right * movementSpeed * Time.timeScale);
    }

    void DropCrate()
    {
        if(currentCrate && currentCrate.transform.parent != null)
        {
            currentCrate.transform.parent = null;
            currentCrate = null;
            flyUp = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        switch (col.tag)
        {
            case "Weapon":
                DropCrate();
                break;
            default:
                break;

        }
    }
}
