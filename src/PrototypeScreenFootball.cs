/*
 * Resets a football once it has travelled left past its parent segment's width: it hides the
 * sprite, stops the body and puts it back at local (5, -1.25) until the controller shows it again.
 */
using UnityEngine;

public class PrototypeScreenFootball : MonoBehaviour {

	private Rigidbody2D body;

	// Use this for initialization
	void Start () {
		this.body = gameObject.GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.localPosition.x < -(this.transform.parent.GetComponent<BoxCollider2D>().bounds.size.x)) {
			SpriteRenderer sprite = this.GetComponent<SpriteRenderer>();
			sprite.enabled = false;
			body.velocity = Vector2.zero;
			Vector2 position = Vector2.zero;
			position.x = 5.0f;
			position.y = -1.25f;
			transform.localPosition = position;
		}
	}
}
