/*
 * Drives the player character from touch or mouse swipes through a per-frame state machine. Update
 * turns input into a swipe state via TouchBegin, maps that swipe onto a movement state, and acts
 * on the movement state by playing sounds, setting the animator integer and applying a jump
 * impulse. TouchEnd then clears the swipe once the finger or button is released. A jump moves
 * straight to LAND, which polls isLanded every frame until the body rests on a "Platform"
 * collider. Input stays off until NomadRun is called, and it is switched off again by NomadReset
 * or by dying.
 */
using UnityEngine;

public class NomadBehaviour : MonoBehaviour
{ 
    // Sounds
    public AudioClip[] nomadAudioClips;
    
    // Components used by the player character
    private SpriteRenderer nomadRenderer;
    private Animator nomadAnimator;
    private Rigidbody2D nomadRigidbody;
    private CapsuleCollider2D nomadCollider;
    /// <summary>
    /// One-slot buffer that isLanded reuses on every call, so OverlapCollider reports at most one
    /// overlapping collider.
    /// </summary>
    private Collider2D[] nomadOtherColliders;
    /// <summary>
    /// Left at its default settings and passed to OverlapCollider in isLanded.
    /// </summary>
    private ContactFilter2D nomadContactFilter;
    private GameObject nomadGun;
    private ParticleSystem nomadGunParticleSystem;
    private AudioSource nomadAudioSource;
    /// <summary>
    /// Gates TouchBegin and TouchEnd in Update. NomadRun sets it, and NomadReset and the DYING
    /// state clear it.
    /// </summary>
    private bool nomadTouchEnabled;

    // The possible data states which the nomad character can take. 
    public enum NomadState {
        /// <summary>
        /// Each value is also the integer written to the animator's "animationState" parameter, so
        /// reordering the enum changes what the animator receives.
        /// </summary>
        IDLE, RUN, JUMP, DIE, DUCK, LAND, DYING, SHOOT, DASH, NULL
    };
    
    // Defining states and variables for managing player's movements.
    public enum NomadSwipeState { LEFT, RIGHT, UP, DOWN, TAP, NULL };
    
    // Private variables used for managing events linked to the player.
    private NomadState nomadState = NomadState.NULL;
    private NomadSwipeState nomadSwipeState = NomadSwipeState.NULL;
    /// <summary>
    /// Screen position where the current press began. Its difference from the current pointer
    /// position decides the swipe direction.
    /// </summary>
    private Vector2 nomadTouchStart = Vector2.zero;
    
    // These are the public movements
    public float nomadSwipeDeadzone = 100f;
    public Vector2 nomadDeathPunch = new Vector2(-300.0f, 700.0f);
    /// <summary>
    /// Applied as a single impulse each time Update handles JUMP.
    /// </summary>
    public Vector2 nomadJumpForce = new Vector2(0f, 1250f);
    /// <summary>
    /// Local position that NomadReset puts the character back to.
    /// </summary>
    public Vector2 nomadInitialPosition = new Vector2(0f, 1f);

    /// <summary>
    /// Stays -1 until Start stores the hash of "animationState".
    /// </summary>
    int nomadAnimationState = -1;

    public bool IsNomadDead {
        // False during the single frame spent in DIE; it turns true once the next Update moves the
        // state to DYING.
        get { return nomadState == NomadState.DYING; }
    }

    /// <summary>
    /// Clears the swipe so a swipe left over from before the run isn't acted on in the first frame.
    /// </summary>
    public void NomadRun()
    {
        nomadState = NomadState.RUN;
        nomadTouchEnabled = true;
        nomadSwipeState = NomadSwipeState.NULL;
    }

    public void NomadReset()
    {
        nomadState = NomadState.IDLE;
        nomadTouchEnabled = false;

        transform.localPosition = nomadInitialPosition;

        nomadSwipeState = NomadSwipeState.NULL;
    }

    /// <summary>
    /// A child whose name starts with "GrannyGun" must exist, otherwise nomadGun stays null and the
    /// GetComponent call after the loop throws.
    /// </summary>
    void Start()
    {
        // Constructor equivalent.
        nomadState = NomadState.IDLE;
        nomadSwipeState = NomadSwipeState.NULL;

        // These are the components that the nomad will be using.
        nomadRenderer = gameObject.GetComponent<SpriteRenderer>();
        nomadAnimator = gameObject.GetComponent<Animator>();
        nomadRigidbody = gameObject.GetComponent<Rigidbody2D>();
        nomadCollider = gameObject.GetComponent<CapsuleCollider2D>();

        // Get states
        nomadAnimationState = Animator.StringToHash("animationState");

        // Default animation states
        nomadAnimator.SetInteger(nomadAnimationState, (int)NomadState.IDLE);

        nomadOtherColliders = new Collider2D[1];
        nomadContactFilter = new ContactFilter2D();

        // If several children match, the last one found is kept.
        for( int i = 0; i < this.transform.childCount; i++ )
        {
            if( this.transform.GetChild(i).name.StartsWith("GrannyGun") == true)
            {
                nomadGun = this.transform.GetChild(i).gameObject;
            }
        }

        nomadGunParticleSystem = nomadGun.GetComponent<ParticleSystem>();
        nomadAudioSource = gameObject.GetComponent<AudioSource>();


        // Error Checking Code
        if (Debug.isDebugBuild == false) { return; }
        

        if (nomadState == NomadState.NULL)
        {
            Debug.Log(typeof(NomadState).Name + " nomadState is NULL: => " + nomadState);
        }

        if (nomadRenderer == null)
        {
            Debug.Log(typeof(SpriteRenderer).Name + " nomadRenderer is null: => " + nomadRenderer);
        }

        if (nomadAnimator == null)
        {
            Debug.Log(typeof(Animator).Name + " nomadAnimator is null: => " + nomadAnimator);
        }

        if (nomadRigidbody == null)
        {
            Debug.Log(typeof(Rigidbody2D).Name + " nomadRigidbody is null: => " + nomadRigidbody);
        }

        if (nomadCollider == null)
        {
            Debug.Log(typeof(CapsuleCollider2D).Name + " nomadCollider is null: => " + nomadCollider);
        }

        if (nomadAnimationState < 0 )
        {
            Debug.Log(typeof(int).Name + " nomadAnimationState is: => " + nomadAnimationState);
        }

        if( nomadGun == null)
        {
            Debug.Log(typeof(GameObject).Name + " nomadGun is null: => " + nomadGun);
        }

        if( nomadGunParticleSystem == null )
        {
            Debug.Log(typeof(ParticleSystem).Name + " nomadGunParticleSystem is null: => " + nomadGunParticleSystem);
        }

        if( nomadAudioSource == null )
        {
            Debug.Log(typeof(AudioSource).Name + " nomadAudioSource is null: => " + nomadAudioSource);
        }

        if( nomadAudioClips == null )
        {
            Debug.Log(typeof(AudioClip[]).Name + " nomadAudioClips is null: => " + nomadAudioClips);
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Runs before both switches, so a swipe detected in this frame is acted on in the same
        // frame.
        if (nomadTouchEnabled) { TouchBegin(); }

        // While LAND is active the character is airborne, and every swipe leaves the state alone.
        switch (nomadSwipeState) {
            case NomadSwipeState.LEFT:   
                if (nomadState != NomadState.LAND) { nomadState = NomadState.RUN; }
                break;
            case NomadSwipeState.RIGHT:  
                if (nomadState != NomadState.LAND) { nomadState = NomadState.RUN; }
                nomadSwipeState = NomadSwipeState.NULL; 
                break;
            case NomadSwipeState.UP:
                // Only JUMP, and never LAND, blocks a second jump, so a jump can't restart while
                // in the air.
                if (nomadState != NomadState.JUMP && nomadState != NomadState.LAND) { 
                    nomadState = NomadState.JUMP; 
                }
                nomadSwipeState = NomadSwipeState.NULL; 
                break;
            case NomadSwipeState.DOWN:   
                if (nomadState != NomadState.LAND) { nomadState = NomadState.RUN; }
                nomadSwipeState = NomadSwipeState.NULL; 
                break;
			// A press that hasn't yet moved past the deadzone does nothing and stays TAP.
			case NomadSwipeState.TAP:
                break;
			case NomadSwipeState.NULL:
                break;
        }

        switch (nomadState) {
            case NomadState.JUMP:
                // Index 0 is played on jump and index 1 on death, so nomadAudioClips needs at
                // least two entries.
                nomadAudioSource.clip = this.nomadAudioClips[ 0 ];
                nomadAudioSource.Play();
                nomadAnimator.SetInteger(nomadAnimationState, (int)NomadState.JUMP );
                nomadRigidbody.AddForce(nomadJumpForce, ForceMode2D.Impulse);
                // Moving to LAND right away makes the impulse, sound and animation fire once per
                // jump instead of every frame.
                nomadState = NomadState.LAND;
                break;
            case NomadState.LAND: 
                // Stays in LAND until isLanded reports ground contact, and then resumes RUN.
                nomadState = (isLanded()) ? NomadState.RUN : NomadState.LAND;
                break;
            case NomadState.SHOOT:
                break;
            case NomadState.DASH:
                break;
            case NomadState.RUN: 
                nomadAnimator.SetInteger(nomadAnimationState, (int)NomadState.RUN);
                break;
            case NomadState.IDLE: 
                nomadAnimator.SetInteger(nomadAnimationState, (int)NomadState.IDLE);
                break;
            case NomadState.DIE:
                nomadAudioSource.clip = this.nomadAudioClips[ 1 ];
                nomadAudioSource.Play();
                nomadAnimator.SetInteger(nomadAnimationState, (int) NomadState.DIE);
                // DIE is one-shot. Switching to DYING stops the death sound and animation from
                // restarting in later frames.
                nomadState = NomadState.DYING;
                break;
            case NomadState.DYING:
                // Once input is off, the TouchEnd call below is skipped too. Only NomadRun turns
                // input back on.
                nomadTouchEnabled = false;
                break;
            case NomadState.NULL:
                break;
        }

        // Runs after the state switch, so a release clears the swipe only after this frame has
        // used it.
        if (nomadTouchEnabled) { TouchEnd(); }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Any collider whose name starts with "TotemBuff" kills the nomad, unless it is already
        // DYING.
        if(other.gameObject.name.StartsWith("TotemBuff") == true && nomadState != NomadState.DYING)
        {
            nomadState = NomadState.DIE;
            // A held swipe would otherwise set it running again in the next frame.
            nomadSwipeState = NomadSwipeState.NULL;
        }
    }

    /// <summary>
    /// A touch takes priority over the mouse. A new press records its start position and sets TAP.
    /// For example, a press at (100,100) dragged to (50,180) gives a difference of (-50,80) with a
    /// magnitude of about 94, under the 100 deadzone, so it stays TAP. Dragged to (100,250)
    /// instead, it gives (0,150), and because |y| is larger and y is positive the swipe becomes UP.
    /// </summary>
    void TouchBegin() {
        if (Input.touchCount > 0) {
            if (Input.touches[0].phase == TouchPhase.Began) { 
                nomadSwipeState = NomadSwipeState.TAP;
                nomadTouchStart = Input.touches[0].position; 
            }
        } else if (Input.GetMouseButtonDown(0)) {
            nomadSwipeState = NomadSwipeState.TAP;
            nomadTouchStart = Input.mousePosition; 
        }

        Vector2 swipeDifference = Vector2.zero;
        
        // The difference is measured only while TAP is held. Once a direction is picked, the swipe
        // is not re-read until a new press begins.
        if (nomadSwipeState == NomadSwipeState.TAP) {
            if (Input.touchCount > 0) { swipeDifference = Input.touches[0].position - nomadTouchStart;
            } else { swipeDifference = (Vector2) Input.mousePosition - nomadTouchStart; }
        }

        if (swipeDifference.magnitude > nomadSwipeDeadzone) {
            nomadSwipeState = NomadSwipeState.NULL;
            
            float x = swipeDifference.x;
            float y = swipeDifference.y;

            // When |x| and |y| are equal, the vertical branch wins.
            if(Mathf.Abs( x ) > Mathf.Abs( y ) ) {
                if (x < 0) { nomadSwipeState = NomadSwipeState.LEFT; } 
                else { nomadSwipeState = NomadSwipeState.RIGHT; }
            } else {
                if (y > 0) { nomadSwipeState = NomadSwipeState.UP; } 
                else { nomadSwipeState = NomadSwipeState.DOWN; }
            }
        }
    }

    /// <summary>
    /// Resets the swipe and start position when the first touch ends or is cancelled, or when the
    /// left mouse button is released.
    /// </summary>
    void TouchEnd() {
        if (Input.touchCount > 0) {
            if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled) { 
                nomadSwipeState = NomadSwipeState.NULL;
                nomadTouchStart = Vector2.zero; 
            }
        } else if (Input.GetMouseButtonUp(0)) { 
            nomadSwipeState = NomadSwipeState.NULL;
            nomadTouchStart = Vector2.zero; 
        }
    }

    /// <summary>
    /// Checks only the first overlapping collider. It reports landed only when that collider's name
    /// starts with "Platform" and the vertical velocity is exactly zero.
    /// </summary>
    bool isLanded() {
        // Cleared first so that a collider from the previous call doesn't count when nothing
        // overlaps now.
        nomadOtherColliders[0] = null;
        nomadCollider.OverlapCollider(nomadContactFilter, nomadOtherColliders);
        
        if (nomadOtherColliders[0] == null) { return false; }

        // distance and extent feed only the debug log below and play no part in the result.
        float distance = Vector2.Distance(nomadCollider.bounds.center, nomadOtherColliders[0].bounds.center );
        float extent = nomadCollider.bounds.extents.y + nomadOtherColliders[0].bounds.extents.y;

        

        
        if( ( nomadOtherColliders[0].name.StartsWith("Platform") ) && (nomadRigidbody.velocity.y == 0) )
        {
            return true;   
        }
        
        
        // Outside debug builds a miss returns false without logging.
        if( Debug.isDebugBuild == false ) { return false; }
        
        Debug.Log("isLanded() function debugging information: ");
        Debug.Log(typeof(float) + " distance: => " + distance);
        Debug.Log(typeof(float) + " extent: => " + extent);
        Debug.Log(typeof(float) + " nomadCollider.bounds.extents.y: => " + nomadCollider.bounds.extents.y);
        Debug.Log(typeof(float) + " others[0].bounds.extents.y: => " + nomadOtherColliders[0].bounds.extents.y);
        
        return false;
    }
}
