/*
 * Controls the player in the prototype scene by reading mouse, touch and F-key input each frame
 * and handling crashes. Update runs Shoot and then Swipe. Swipe turns a drag into a swipe state
 * kept in a field: an upward swipe gives one jump impulse, and a left swipe keeps the particles
 * playing and aimed until release. Hitting an obstacle hides the sprite, stops the platformer
 * scroll, throws out the crash children and destroys the object one second later, and OnDestroy
 * then reloads the scene.
 */
using UnityEngine;

public class PrototypeScreenGranny : MonoBehaviour {
	enum SwipeState { TAP = 1, LEFT = 2, RIGHT = 4, UP = 8,DOWN = 10, NONE = 0}
	private Rigidbody2D spriteRigidbody;
	private Animator playerAnimator;
	private Vector2 force;
	private ParticleSystem particles;
    Vector2 startTouch;
    bool isDragging;
    SwipeState swipe;
    bool isDead;
    
	// Use this for initialization
	void Start () {
		this.particles = GetComponentInChildren<ParticleSystem>();
		this.particles.Stop();

		this.swipe = SwipeState.NONE;
		this.spriteRigidbody = gameObject.GetComponent<Rigidbody2D>();
		this.playerAnimator = gameObject.GetComponent<Animator>();
		this.force = Vector2.zero;
	}
	
	// Update is called once per frame
	void Update () {
		this.Shoot();
        this.Swipe();
	}

	void OnCollisionEnter2D(Collision2D other) {
		// Only objects whose names start with Bin, Bird, Football or Skater count as a crash;
		// other contacts are ignored.
		if (other.gameObject.name.StartsWith("Bin") || other.gameObject.name.StartsWith("Bird") || other.gameObject.name.StartsWith("Football") || other.gameObject.name.StartsWith("Skater")){
			this.gameObject.GetComponent<SpriteRenderer>().enabled = false;
			GameObject platformerManager = GameObject.Find("Platformer");
			// Zeroing the controller's speed stops the segments from scrolling while the crash
			// plays out; this needs a scene object named Platformer that carries that controller.
			platformerManager.GetComponent<PrototypeScreenController>().speedMultiplier = 0;
			// Both crash children get the same push up and to the left, applied with the default
			// force mode.
			Vector2 force = new Vector2(-100.0f,300.0f);

			for (int i = 0; i < transform.childCount; i++)
			{
				if (transform.GetChild(i).name.StartsWith("DeadGranny"))
				{
					transform.GetChild(i).gameObject.SetActive(true);
					transform.GetChild(i).GetComponent<Rigidbody2D>().AddForce(force);
				}
				else if (transform.GetChild(i).name.StartsWith("Kolyaska"))
				{
					transform.GetChild(i).gameObject.SetActive(true);
					transform.GetChild(i).GetComponent<Rigidbody2D>().AddForce(force);
				}
			}
			this.isDead = true;
			// The object lives one more second, so the thrown children stay visible before
			// OnDestroy reloads the scene.
			Destroy(this.gameObject,1.0f);
		}
	}

	void OnDestroy() {
		// Only the destroy that a collision asks for reloads the scene, so a collision restarts the
		// prototype; a scene unload or quit does not.
		if (this.isDead) {
			UnityEngine.SceneManagement.SceneManager.LoadScene("PrototypeScreenScene");
		}
	}

	void Shoot() {
		// Holding F plays the particles and releasing F stops them, separate from any swipe.
		if(Input.GetKeyDown(KeyCode.F)) {
			this.particles.Play();
		} else if (Input.GetKeyUp(KeyCode.F)) {
			this.particles.Stop();
		}
	}

	private void Swipe()
    {
        Vector2 swipeDirection = Vector2.zero;
 
        // A press starts a drag and records its start point; the state stays TAP until the drag is
        // long enough to count as a swipe.
        if (Input.GetMouseButtonDown(0))
        {
            isDragging = true;
            startTouch = Input.mousePosition;
			this.swipe = SwipeState.TAP;
        } else if(Input.GetMouseButtonUp(0))
        {
            isDragging = false;
            startTouch = Vector2.zero;
			swipe = SwipeState.NONE;
			// Releasing also stops particles that a left swipe may have started.
			if(this.particles.isPlaying) {
				this.particles.Stop();
			}
        }
        
        //mobile input
        if (Input.touchCount > 0)
        {
            if(Input.touches[0].phase == TouchPhase.Began)
            {
                isDragging = true;
                startTouch = Input.mousePosition;
				this.swipe = SwipeState.TAP;
            } else if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                isDragging = false;
                startTouch = Vector2.zero;
				this.swipe = SwipeState.NONE;
            }
        }
 
        if (isDragging == true)
        {
			//get input as touch
			if (Input.touchCount > 0) { //else if use mouse
                swipeDirection = Input.touches[0].position - startTouch;
            } else {
                swipeDirection = (Vector2)Input.mousePosition - startTouch;
            }
        }
        
        // A drag counts only once it is over 100 pixels long, and the larger axis sets the
        // direction: a drag of (-150, 20) is about 151 long and becomes LEFT. Each direction
        // clears isDragging, so a press is read as a swipe only once.
        if (swipeDirection.magnitude > 100)
        {
            if (Mathf.Abs(swipeDirection.x) > Mathf.Abs(swipeDirection.y))
            {
                //horizontal
                if (swipeDirection.x < 0)
                {
					swipe = SwipeState.LEFT;
					isDragging = false;
                }
                if (swipeDirection.x > 0)
                {
					swipe = SwipeState.RIGHT;
					isDragging = false;
                }
            }
            else
            {
                if (swipeDirection.y > 0)
                {
					swipe = SwipeState.UP;
					isDragging = false;
                }
                if (swipeDirection.y < 0)
                {
					swipe = SwipeState.DOWN;
					isDragging = false;
                }
            }
        }

		switch (this.swipe)
		{
		// The jump is a single upward impulse of 900, and the state goes back to NONE, so it fires
		// once per swipe.
		case SwipeState.UP:
			{
				force = Vector2.zero;
				force.y = 900.0f;
				this.spriteRigidbody.AddForce(force, ForceMode2D.Impulse);
				this.playerAnimator.SetBool("isRunning", false);
				this.playerAnimator.SetBool("isJumping", true);
				this.swipe = SwipeState.NONE;
			}

			break;
		// LEFT stays set until release, so every frame it re-aims the particles from the start
		// point to the current pointer.
		case SwipeState.LEFT:
			{
				if(this.particles.isPlaying == false) {
					this.particles.Play();
				}
				//get input as touch
				if (Input.touchCount > 0) { //else if use mouse
					swipeDirection = Input.touches[0].position - startTouch;
				} else {
					swipeDirection = (Vector2)Input.mousePosition - startTouch;
				}

				swipeDirection.Normalize();
				// Negating the drag points the emitter the other way. Atan2 gives -180 to 180
				// degrees, and a negative y adds 360 so the result lies from 0 to 360. For a drag
				// of (-150, 20): normalized (-0.991, 0.132), negated (0.991, -0.132), about -7.6
				// degrees, stored as 352.4.
				swipeDirection *= -1;

				float x = swipeDirection.x;
				float y = swipeDirection.y;

				float angles = Mathf.Atan2(y,x) * Mathf.Rad2Deg;

				if (y < 0) {
					angles =  360.0f + angles;
				}

				Vector3 antiClockwiseZ = Vector3.zero;
				antiClockwiseZ.z = angles;
				Debug.Log("angles: => " + antiClockwiseZ + " degrees: => " + angles);
				particles.transform.localEulerAngles = antiClockwiseZ;
			}
			break;
		// TAP, RIGHT, DOWN and NONE do nothing here.
		default://other
			{
				break;
			}
		}
	}	
}
