/*
 * Each frame, when this sprite's local x drops below the negative width of its parent's
 * BoxCollider2D bounds, it is hidden, stopped and moved back to local (4.5, -1.5).
 */
using UnityEngine;

public class PrototypeScreenSkater: MonoBehaviour
{
	Rigidbody2D body;

	void Start()
	{
		body = gameObject.GetComponent<Rigidbody2D>();
	}

	void Update()
	{
		float resetThreshold;

		//Check position against the parent board's boundaries
		BoxCollider2D boardCollider = transform.parent.GetComponent<BoxCollider2D>();
		Bounds drawableBounds = boardCollider.bounds;
		Vector3 boundsSize = drawableBounds.size;

		resetThreshold = boundsSize.x;
		// Example: a board 9 units wide gives a threshold of -9.
		resetThreshold = -resetThreshold;

		if(transform.localPosition.x < resetThreshold)
		{
			SpriteRenderer myRenderer = GetComponent<SpriteRenderer>();

			// Nothing in this class turns the renderer back on.
			myRenderer.enabled = false;
			body.velocity = Vector2.zero;

			Vector2 pos = Vector2.zero;
			pos.x = 4.5f;
			pos.y = -1.5f;	
			transform.localPosition = pos;
		}
	}
}
