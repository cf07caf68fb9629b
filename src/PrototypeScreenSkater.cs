using UnityEngine;

public class PrototypeScreenSkater: MonoBehaviour
{
	Rigidbody2D body;

	public PrototypeScreenSkater() {
		
	}

	void Start()
	{
		body = gameObject.GetComponent<Rigidbody2D>();
	}

	void Update()
	{
		float screenHalfWidth;

		//Check position against the parent board's boundaries
		BoxCollider2D boardBoundries = transform.parent.GetComponent<BoxCollider2D>();
		Bounds drawableBounds = boardBoundries.bounds;
		Vector3 boundsSize = drawableBounds.size;

		screenHalfWidth = boundsSize.x;
		// The threshold is the negated full board width, so a 9-unit-wide board resets the skater
		// once local x drops below -9.
		screenHalfWidth = -screenHalfWidth;

		if(transform.localPosition.x < screenHalfWidth)
		{
			SpriteRenderer myRenderer = GetComponent<SpriteRenderer>();

			myRenderer.enabled = false;
			// Zeroing velocity keeps physics from carrying the sprite on after it is moved back.
			body.velocity = Vector2.zero;

			Vector2 pos = Vector2.zero;
			pos.x = 4.5f;
			pos.y = -1.5f;	
			transform.localPosition = pos;
		}
	}
}
