/*
 * Keeps a single static instance that moves its camera along x. Shake jitters the camera on a 0.01
 * s timer until a scheduled stop. Earthquake cancels that jitter and runs a coroutine that
 * alternates a fixed offset with the rest position. Both end by snapping the camera back to one
 * fixed local rest position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CamShaker : MonoBehaviour
{

    /// <summary>
    /// Set by the first instance to wake; any later duplicate destroys its own GameObject.
    /// </summary>
    public static CamShaker camShaker;
    private Camera cam;
    private float shakeAmount;

    private void Singelton()
    {
        if (!camShaker) { camShaker = this; } else if (camShaker != this) { Destroy(gameObject); }
    }

    void Awake()
    {
        Singelton();
    }

    // Use this for initialization
    void Start()
    {
        cam = GetComponent<Camera>();
    }


    public void Shake(float amount, float duration)
    {
        shakeAmount = amount;
        InvokeRepeating("Shaking", 0f, 0.01f);
        Invoke("StopShaking", duration);
    }

    void Shaking()
    {

        if (shakeAmount > 0)
        {
            // Uniform offset in [-amount, amount): amount 0.2 with Random.value 0.75 gives 0.1.
            // Offsets add to the current position each tick, so they accumulate until StopShaking.
            float quakeAmount = Random.value * shakeAmount * 2 - shakeAmount;
            Vector3 pp = cam.transform.position;
            pp.x += quakeAmount; //if you want to shake the x-pos
            cam.transform.position = new Vector3(pp.x, cam.transform.position.y, cam.transform.position.z);
        }
    }

    void StopShaking()
    {
        CancelInvoke("Shaking");
        // The same rest position Earthquake and Quake restore.
        cam.transform.localPosition = new Vector3(0f, 1.01f, -10);
    }

    public void Earthquake(float time, float timeScale = 1f)
    {
        CancelInvoke("Shaking");
        cam.transform.localPosition = new Vector3(0f, 1.01f, -10);

        StartCoroutine(Quake(time, timeScale));
    }

    IEnumerator Quake(float t, float scale)
    {
        float timeLeft = t;
        int direction = 1;
        while (timeLeft > 0)
        {
            cam.transform.position = new Vector3(cam.transform.position.x + 0.1f * direction, cam.transform.position.y, cam.transform.position.z);
            yield return new WaitForSeconds(0.005f / scale);
            cam.transform.localPosition = new Vector3(0f, 1.01f, -10);
            yield return new WaitForSeconds(0.005f / scale);
            direction *= -1;
            // Counts down one frame's delta per cycle, not the two waits.
            timeLeft -= Time.deltaTime;
        }

        cam.transform.localPosition = new Vector3(0f, 1.01f, -10);
    }
}
