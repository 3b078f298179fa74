/*
 * Moves a single player token along a chain of world-map level spots, where each spot links to a
 * next and a previous spot. While idle, Update reads vertical input and calls MoveToPositon, which
 * finds the direction by walking the chain and aims at the adjacent spot. FixedUpdate then steps
 * the body toward that point. Trigger contacts update currentLevelSpot, which Moving uses to
 * retarget hop by hop until the target spot is reached.
 */
using UnityEngine;
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerToken : MonoBehaviour
{
    Rigidbody2D rBody;
    public static PlayerToken playerToken;
    public float movementSpeed;

    public bool movingToPosition = false;
    Vector3 targetPositon;
    GameObject target;

    public GameObject currentLevelSpot;
    int waypointDirection;

    /// <summary>
    /// Keeps the first instance in the static playerToken, and any later instance destroys its own
    /// game object, so other scripts reach the token through that field.
    /// </summary>
    void Singelton()
    {
        if (!playerToken)
        {
            playerToken = this;
        }
        else if (playerToken != this)
        {
            Destroy(gameObject);
        }
    }


    void Awake()
    {
        Singelton();
    }
    // Use this for initialization
    void Start()
    {
        rBody = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        Moving();
    }
    // Update is called once per frame
    void Update()
    {
        // When idle on an active spot whose start button is hidden, the button is shown;
        // MoveToPositon hides it again on leaving.
        if (!movingToPosition && currentLevelSpot && currentLevelSpot.GetComponent<LevelSpot>().active && !currentLevelSpot.GetComponent<LevelSpot>().startButton.activeSelf)
        {
            currentLevelSpot.GetComponent<LevelSpot>().ShowStartBtn();
        }

        if (!movingToPosition)
        {
            // The 0.15 dead zone ignores small axis values; up moves toward nextLevel and down
            // toward prevLevel, one adjacent spot per request.
            if (Input.GetAxis("Vertical") > 0.15f)
            {
                if (currentLevelSpot.GetComponent<LevelSpot>().nextLevel)
                {
                    MoveToPositon(currentLevelSpot.GetComponent<LevelSpot>().nextLevel);
                }
            }

            if (Input.GetAxis("Vertical") < -0.15f)
            {
                if (currentLevelSpot.GetComponent<LevelSpot>().prevLevel)
                {
                    MoveToPositon(currentLevelSpot.GetComponent<LevelSpot>().prevLevel);
                }
            }
        }
    }

    void ActivateSpot()
    {

    }

    void Moving()
    {
        if (movingToPosition)
        {
            float distance = Vector3.Distance(transform.position, targetPositon);
            // Within 0.3 units the token snaps onto the point instead of stepping; for example,
            // speed 5 and fixedDeltaTime 0.02 give 0.1-unit steps that land inside that radius.
            if (distance < 0.3f)
            {
                transform.position = targetPositon;
                // Not yet at the final target, so aim at the neighbour of the spot just entered,
                // in the stored direction. Example: chain A, B, C, starting at A with target C;
                // after reaching B the trigger has set currentLevelSpot to B, so the next point is
                // C, and arriving at C stops movement.
                if (currentLevelSpot != target)
                {

                    if (waypointDirection == 1)
                    {
                        targetPositon = currentLevelSpot.GetComponent<LevelSpot>().nextLevel.transform.position;
                    }
                    else if (waypointDirection == -1)
                    {
                        targetPositon = currentLevelSpot.GetComponent<LevelSpot>().prevLevel.transform.position;
                    }

                }
                else
                {
                    movingToPosition = false;
                }

            }
            else
            {
                Vector3 direction = (targetPositon - transform.position).normalized;
                rBody.MovePosition(transform.position + direction * movementSpeed * Time.fixedDeltaTime);
            }
        }
    }
    /// <summary>
    /// Returns 1 if t is found by following nextLevel links from the current spot, -1 if found by
    /// following prevLevel links, and 0 otherwise.
    /// </summary>
    public int GetWaypointDirection(GameObject t)
    {

        int dir = 0;

        GameObject tempLevelSpot = null;

        if (currentLevelSpot.GetComponent<LevelSpot>().nextLevel)
        {
            tempLevelSpot = currentLevelSpot.GetComponent<LevelSpot>().nextLevel;
        }

        while (tempLevelSpot)
        {
            if (tempLevelSpot == t)
            {

                return 1;
            }

            if (tempLevelSpot.GetComponent<LevelSpot>().nextLevel)
            {
                tempLevelSpot = tempLevelSpot.GetComponent<LevelSpot>().nextLevel;
            }
            else
            {

                tempLevelSpot = null;
            }
        }


        if (currentLevelSpot.GetComponent<LevelSpot>().prevLevel)
        {
            tempLevelSpot = currentLevelSpot.GetComponent<LevelSpot>().prevLevel;
        }
        else
        {
            tempLevelSpot = null;
        }

        while (tempLevelSpot)
        {
            if (tempLevelSpot == t)
            {

                return -1;
            }

            if (tempLevelSpot.GetComponent<LevelSpot>().prevLevel)
            {
                tempLevelSpot = tempLevelSpot.GetComponent<LevelSpot>().prevLevel;
            }
            else
            {
                tempLevelSpot = null;
            }
        }



        return dir;
    }
    public void MoveToPositon(GameObject t)
    {

        // Ignores requests while already moving or when t is the current spot; only the first hop
        // is set here, and Moving handles the rest.
        if (!movingToPosition && currentLevelSpot != t)
        {

            waypointDirection = GetWaypointDirection(t);

            if (currentLevelSpot && currentLevelSpot.GetComponent<LevelSpot>().startButton.activeSelf)
            {
                currentLevelSpot.GetComponent<LevelSpot>().HideStartBtn();

            }

            movingToPosition = true;

            if (waypointDirection == 1)
            {
                targetPositon = currentLevelSpot.GetComponent<LevelSpot>().nextLevel.transform.position;
            }
            else if (waypointDirection == -1)
            {
                targetPositon = currentLevelSpot.GetComponent<LevelSpot>().prevLevel.transform.position;
            }



            target = t;

        }
    }
    /// <summary>
    /// Any collider tagged LevelSpot becomes the current spot, including intermediate spots passed
    /// on the way.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "LevelSpot")
        {
            currentLevelSpot = col.gameObject;

        }
    }
}
