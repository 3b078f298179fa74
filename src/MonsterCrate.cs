/*
 * A falling crate that reacts to touching something tagged Floor. It freezes its physics, plays
 * the open animation, spawns one randomly chosen monster prefab at its position and removes itself
 * one second later.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterCrate : MonoBehaviour {

	Rigidbody2D rBody;
	public Animator anim;
	public List<GameObject> monsterToSpawn;

	// Use this for initialization
	void Start () {
		rBody = GetComponent<Rigidbody2D>();
	}

	// Update is called once per frame
	void Update () {

	}

	void Open() {
		anim.SetTrigger("open");
		Instantiate(monsterToSpawn[Random.Range(0, monsterToSpawn.Count)], transform.position, Quaternion.identity);
		Destroy(gameObject, 1f);
	}

	void OnTriggerEnter2D(Collider2D collision) {
		if (collision.tag == "Floor") {
			// Kinematic stops gravity, so the crate stays in place while it opens.
			rBody.isKinematic = true;
			Open();
		}
	}
}
