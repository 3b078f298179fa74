/*
 * Scrolls a sprite left and, once it crosses x = 0, clones it once just to its right so that
 * copies keep following one another.
 */
using UnityEngine;

public class Scrolling : MonoBehaviour
{
	public float scrollSpeed;
	private SpriteRenderer spriteRenderer;
	private bool spawnFollowing;

	void Start () 
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void FixedUpdate () 
	{
		transform.Translate(Vector2.left * scrollSpeed * Time.deltaTime);
		if (!spawnFollowing)
		{
			if (transform.position.x < 0)
			{
				spawnFollowing = true;
				Bounds bounds = GetComponent<SpriteRenderer>().bounds;
				float width = bounds.extents.x * 2;
				// The follower starts one sprite width away, less 0.01 so the two overlap
				// slightly: a 10-wide sprite puts it at x 9.99.
				GameObject follower = Instantiate(gameObject, new Vector2(width - 0.01f, transform.position.y), Quaternion.identity);
				follower.transform.parent = transform.parent;
				follower.transform.localScale = transform.localScale;
				follower.GetComponent<SpriteRenderer>().color = spriteRenderer.color;
			}
		}		
	}

	void LateUpdate()
	{

	}
}
