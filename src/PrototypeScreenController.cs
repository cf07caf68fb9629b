/*
 * Scrolls a row of level segments to the left and reacts when the player's box collider touches
 * one. Start switches the player's animator to running. Update then moves every segment by
 * speedMultiplier units per second and wraps any segment that passes x = -10. For each segment the
 * player touches, it restores the running animation and pushes that segment's football and skater
 * children to the left. When speedMultiplier is set to zero, as the granny script does on a crash,
 * the scroll stops.
 */
using UnityEngine;

public class PrototypeScreenController : MonoBehaviour {

	public GameObject[] segments;
	public float speedMultiplier;
	public GameObject player;

	private Animator playerAnimator;
	private BoxCollider2D playerCollider;
	private BoxCollider2D segmentCollider;
	private Transform segmentTransform;
	// Use this for initialization
	void Start () {
		playerAnimator = player.GetComponentInChildren<Animator>();
		playerAnimator.SetBool("isRunning", true);

	}
	
	// Update is called once per frame
	void Update () {
		if(player == null) {
			return;
		}

		for (int i = 0; i < segments.Length ; i++) {
			segments[i].transform.Translate(-speedMultiplier * Time.deltaTime,0.0f,0.0f);

			if(segments[i].transform.position.x < - 10.0f) {
				Vector3 position = segments[i].transform.position;
				// A segment that has scrolled past x = -10 moves 80 units forward, so x = -10.2
				// becomes 69.8.
				position.x += 80.0f;
				segments[i].transform.position = position;
			} 
			
			playerCollider = player.GetComponentInChildren<BoxCollider2D>();
			
			if(playerCollider == null) {
				// Without a player collider the rest of the frame is skipped, including the
				// scrolling of every later segment.
				return;
			}
			bool playerCollide = playerCollider.IsTouching( segments[i].GetComponentInChildren<BoxCollider2D>() );
			bool isRunning = playerAnimator.GetBool("isRunning");
			// Touching a segment while not running ends a jump, so the animator goes back to
			// running.
			if(playerCollide && isRunning == false) {
				playerAnimator.SetBool("isRunning", true);
				playerAnimator.SetBool("isJumping", false);
			}

			segmentCollider = segments[i].GetComponent<BoxCollider2D>();

			if(playerCollider.IsTouching(segmentCollider)) {
				segmentTransform = segments[i].transform;
				for(int j = 0; j < segmentTransform.childCount; j ++) {
					if(segmentTransform.GetChild(j).name.StartsWith("FootballPrefab")) {
						segmentTransform.GetChild(j).GetComponent<SpriteRenderer>().enabled = true;
						Vector2 force = Vector2.zero;
						// The impulse is scaled by frame time, so each touching frame adds a small
						// push: at 60 fps about -0.083 for a football and -0.167 for a skater.
						force.x = -5.0f * Time.deltaTime;
						segmentTransform.GetChild(j).GetComponent<Rigidbody2D>().AddForce(force,ForceMode2D.Impulse);
					} else if (segmentTransform.GetChild(j).name.StartsWith("Skater")) {
							segmentTransform.GetChild(j).GetComponent<SpriteRenderer>().enabled = true;
							Vector2 force = Vector2.zero;
							force.x = -10.0f * Time.deltaTime;
							segmentTransform.GetChild(j).GetComponent<Rigidbody2D>().AddForce(force,ForceMode2D.Impulse);
					}
				}
			}
		}
	}
}
