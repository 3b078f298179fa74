/*
 * Each frame with a positive time scale, turns axis and fire input into an aim angle and a
 * shooting flag on one shared instance. Axis input moves an aim point off Herrmann's aim cursor
 * and shows that cursor; otherwise, firing aims at a target under the mouse and hides the cursor.
 * Shoot only stores the angle and sets the flag in public fields, where other code can read them.
 */
using UnityEngine;

public class PlayerControls : MonoBehaviour {

	public static PlayerControls playerControls;
	public float angle;
	public bool shooting;

	//gamepad
	public bool gamePad;
	public Vector2 aimingTarget;

	/// <summary>
	/// The first instance to wake becomes the shared one; any later instance destroys its whole
	/// GameObject.
	/// </summary>
	void Singelton() {
		if (!playerControls) {
			playerControls = this;
		}
		else if (playerControls != this) {
			Destroy(gameObject);
		}
	}

	void Awake() {
		Singelton();
	}

	void Update() {
		if (Time.timeScale > 0) {
			PlayerInput ();
		}
	}
	void PlayerInput(){
		if ((Input.GetAxis ("Horizontal") < -0.2f || Input.GetAxis ("Horizontal") > 0.2f || Input.GetAxis ("Vertical") < -0.2f || Input.GetAxis ("Vertical") > 0.2f)) {
		
	
			float axisX = Input.GetAxis ("Horizontal");
			float axisY = Input.GetAxis ("Vertical");
			// Stick input is scaled by 10, so a full right push of (1, 0) puts the aim point 10
			// units right of the cursor.
			Vector2 moveTarget = new Vector2(axisX * 10, axisY * 10);
			Vector2 newPos = new Vector2(Herrmann.herrmann.aimCursor.position.x, Herrmann.herrmann.aimCursor.position.y) + moveTarget;

			if (Input.GetButton ("Fire1")) {
				Shoot (newPos);
			} else {
				shooting = false;
			}
			gamePad = true;
			Herrmann.herrmann.aimCursor.gameObject.SetActive(true);
		
			AimCursor.aimCursor.RotateToTarget(newPos);
		}
		else if (Input.GetButton ("Fire1")) {
			Vector3 target = GetAutoAimTarget ();
			Shoot (target);
			gamePad = false;
			Herrmann.herrmann.aimCursor.gameObject.SetActive(false);

		} else {
			shooting = false;
		}
	}

	public void TriggerShot () {
		Vector3 target = GetAutoAimTarget ();
		Shoot (target);
		gamePad = false;
		Herrmann.herrmann.aimCursor.gameObject.SetActive(false);
	}

	Vector3 GetAutoAimTarget(){
		//Autoaim
		Vector3 target = Vector3.zero;

		LayerMask layerMask = 1024;
		Vector2 point = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
		RaycastHit2D[] hits = Physics2D.RaycastAll (point, Vector2.zero, 0f, layerMask);
		if (hits.Length > 0) {
			float closestDist = -1;
			foreach (RaycastHit2D hit in hits) {
				
					if (closestDist < 0 || Vector2.Distance (point, hit.collider.transform.position) < closestDist) {
						closestDist = Vector2.Distance (point, hit.collider.transform.position);
						target = hit.collider.transform.position;
					}
				
			}
		} else {
			target = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		}
		return target;

	}

	void Shoot(Vector3 aiming) {
		//PROJECTILE ON MOVEMENT
		Vector2 point = aiming - Herrmann.herrmann.projectileOrigin.position;
		// The angle is in degrees from the projectile origin: a target 3 right and 3 up gives
		// Atan2(3, 3), which is 45.
		angle = Mathf.Atan2(point.y, point.x) * Mathf.Rad2Deg;
		shooting = true;
	}



}
