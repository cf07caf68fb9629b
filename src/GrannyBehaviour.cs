/*
 * Drives the player character as a per-frame state machine fed by tap and swipe input. Each Update
 * first reads touch or mouse input into a swipe state. It then maps that swipe to a character
 * state: a tap or up swipe starts a jump, and other swipes return her to running. Finally it acts
 * on the character state. A jump applies its sound and impulse once and waits in LAND until she
 * rests on a platform. A death plays its sound and animation once and settles in DYING. Collisions
 * with named obstacles set the death state, and GrannyRun and GrannyReset turn input handling on
 * and off from outside.
 */
using UnityEngine;

public class GrannyBehaviour : MonoBehaviour
{
    public enum GrannyState
    {
        IDLE,
        RUN,
        JUMP,
        DIE,
        DUCK,
        LAND,
        DYING,
        SHOOT,
        DASH,
        NULL
    }

    public enum GrannySwipeState
    {
        LEFT,
        RIGHT,
        UP,
        DOWN,
        TAP,
        NULL
    }

    /// <summary>
    /// Index 0 is played for a jump and index 1 for a death, so at least two clips must be
    /// assigned.
    /// </summary>
    public AudioClip[] grannyAudioClips;

    GrannyState grannyState = GrannyState.NULL;

    GrannySwipeState grannySwipeState = GrannySwipeState.NULL;

    SpriteRenderer grannyRenderer;

    Animator grannyAnimator;

    Rigidbody2D grannyRigidbody;

    CapsuleCollider2D grannyCollider;

    /// <summary>
    /// Has only one slot, so isLanded sees just the first overlapping collider the query writes.
    /// </summary>
    Collider2D[] grannyOtherColliders;

    ContactFilter2D grannyContactFilter;

    GameObject grannyGun;

    ParticleSystem grannyGunParticleSystem;

    AudioSource grannyAudioSource;

    /// <summary>
    /// Gates TouchBegin and TouchEnd; it is on only from GrannyRun until GrannyReset or until she
    /// is dying.
    /// </summary>
    bool grannyTouchEnabled;

    /// <summary>
    /// Screen position in pixels where the current press began; swipes are measured from here.
    /// </summary>
    Vector2 grannyTouchStart = Vector2.zero;

    /// <summary>
    /// Hash of the animator integer parameter, which is set to a GrannyState value below.
    /// </summary>
    int grannyAnimationState = -1;

    /// <summary>
    /// Minimum drag in pixels before a press counts as a swipe rather than a tap; the test is
    /// strictly greater, so a drag of exactly 100 stays a tap.
    /// </summary>
    public float grannySwipeDeadzone = 100f;

    public Vector2 grannyDeathPunch = new Vector2(-300f, 700f);

    public Vector2 grannyJumpForce = new Vector2(0, 1250f);

    public Vector2 grannyInitialPosition = new Vector2(-1, 1);

    /// <summary>
    /// False between a collision setting DIE and the next Update, which turns DIE into DYING.
    /// </summary>
    public bool IsGrannyDead
    {
        get
        {
            return this.grannyState == GrannyState.DYING;
        }
    }

    /// <summary>
    /// Starts play: enables input and clears any pending swipe, so a press made before the start is
    /// not acted on.
    /// </summary>
    public void GrannyRun()
    {
        this.grannyState = GrannyState.RUN;
        this.grannyTouchEnabled = true;
        this.grannySwipeState = GrannySwipeState.NULL;
    }

    public void GrannyReset()
    {
        this.grannyState = GrannyState.IDLE;
        this.grannyTouchEnabled = false;
        this.transform.localPosition = this.grannyInitialPosition;
        this.grannySwipeState = GrannySwipeState.NULL;
    }

    // Start is called before the first frame update
    private void Start()
    {
        // Start leaves her idle with input off; swipes are not read until GrannyRun is called.
        this.grannyState = GrannyState.IDLE;
        this.grannySwipeState = GrannySwipeState.NULL;

        this.grannyRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        this.grannyAnimator = this.gameObject.GetComponent<Animator>();
        this.grannyRigidbody = this.gameObject.GetComponent<Rigidbody2D>();
        this.grannyCollider = this.gameObject.GetComponent<CapsuleCollider2D>();

        this.grannyAnimationState = Animator.StringToHash ("animationState");
        this.grannyAnimator.SetInteger(this.grannyAnimationState, (int)GrannyState.IDLE);
        // Allocated once and reused by isLanded on every frame she spends in LAND.
        this.grannyOtherColliders = new Collider2D[1];
        this.grannyContactFilter = new ContactFilter2D();

        // If several children match, the last one wins; its ParticleSystem is fetched next.
        for (int i = 0; i < this.transform.childCount; ++i)
        {
            if (this.transform.GetChild(i).name.StartsWith("GrannyGun"))
            {
                this.grannyGun = this.transform.GetChild(i).gameObject;
            }
        }
        
        this.grannyGunParticleSystem = this.grannyGun.GetComponent<ParticleSystem>();
        this.grannyAudioSource = this.gameObject.GetComponent<AudioSource>();

        if (Debug.isDebugBuild)
        {
            if (this.grannyState == GrannyState.NULL)
            {
                Debug.Log(typeof(GrannyState).Name + " grannyState is NULL: => " + this.grannyState);
            }
            
            if (this.grannyRenderer == null)
            {
                Debug.Log(typeof(SpriteRenderer).Name + " grannyRenderer is null: => " + this.grannyRenderer);
            }
            
            if (this.grannyAnimator == null)
            {
                Debug.Log(typeof(Animator).Name + " grannyAnimator is null: => " + this.grannyAnimator);
            }
            
            if (this.grannyRigidbody == null)
            {
                Debug.Log(typeof(Rigidbody2D).Name + " grannyRigidbody is null: => " + this.grannyRigidbody);
            }
            
            if (this.grannyCollider == null)
            {
                Debug.Log(typeof(BoxCollider2D).Name + " grannyCollider is null: => " + this.grannyCollider);
            }
            
            if (this.grannyAnimationState < 0)
            {
                Debug.Log(typeof(int).Name + " grannyAnimationState is: => " + this.grannyAnimationState);
            }
            
            if (this.grannyGun == null)
            {
                Debug.Log(typeof(GameObject).Name + " grannyGun is null: => " + this.grannyGun);
            }
            
            if (this.grannyGunParticleSystem == null)
            {
                Debug.Log(typeof(ParticleSystem).Name + " grannyGunParticleSystem is null: => " + this.grannyGunParticleSystem);
            }
            
            if (this.grannyAudioSource == null)
            {
                Debug.Log(typeof(AudioSource).Name + " grannyAudioSource is null: => " + this.grannyAudioSource);
            }
            
            if (this.grannyAudioClips == null)
            {
                Debug.Log(typeof(AudioClip[]).Name + " grannyAudioClips is null: => " + this.grannyAudioClips);
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Input is sampled before the state switches and cleared after them, so a tap is acted on
        // in the frame it is released.
        if (this.grannyTouchEnabled)
        {
            this.TouchBegin();
        }

        // Unlike the other swipes, LEFT is not cleared here, so it stays set and forces RUN every
        // frame until TouchEnd sees the press end. TouchBegin also leaves it alone, because it
        // only measures drag while the state is TAP.
        switch (grannySwipeState)
        {
            case GrannySwipeState.LEFT:
                // No swipe interrupts LAND, so she cannot jump again or be switched to running
                // while in the air.
                if (this.grannyState != GrannyState.LAND)
                {
                    this.grannyState = GrannyState.RUN;
                }
                break;
            case GrannySwipeState.RIGHT:
                if (this.grannyState != GrannyState.LAND)
                {
                    this.grannyState = GrannyState.RUN;
                }
                this.grannySwipeState = GrannySwipeState.NULL;
                break;
            case GrannySwipeState.UP:
                // An up swipe jumps as soon as the drag passes the deadzone, without waiting for
                // release; excluding JUMP and LAND keeps one press from jumping twice.
                if (this.grannyState != GrannyState.JUMP && 
                    this.grannyState != GrannyState.LAND)
                {
                    this.grannyState = GrannyState.JUMP;
                }
                this.grannySwipeState = GrannySwipeState.NULL;
                break;
            case GrannySwipeState.DOWN:
                if (this.grannyState != GrannyState.LAND)
                {
                    this.grannyState = GrannyState.RUN;
                }
                this.grannySwipeState = GrannySwipeState.NULL;
                break;
            case GrannySwipeState.TAP:
                // A press still held may yet become a swipe; it is a tap once it ends inside the
                // deadzone.
                if (!Input.GetMouseButtonUp(0) && !(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended))
                {
                    break;
                }
                if (this.grannyState != GrannyState.JUMP &&
                    this.grannyState != GrannyState.LAND)
                {
                    this.grannyState = GrannyState.JUMP;
                }
                
                this.grannySwipeState = GrannySwipeState.NULL;
                break;
            case GrannySwipeState.NULL:
                break;
        }

        switch (grannyState)
        {
            case GrannyState.JUMP:
                // JUMP lasts a single frame: sound, animation and impulse are applied once and the
                // state moves straight to LAND.
                this.grannyAudioSource.clip = this.grannyAudioClips[0];
                this.grannyAudioSource.Play();

                this.grannyAnimator.SetInteger(this.grannyAnimationState, (int)GrannyState.JUMP);
                this.grannyRigidbody.AddForce(this.grannyJumpForce, ForceMode2D.Impulse);
                this.grannyState = GrannyState.LAND;
                break;
            case GrannyState.LAND:
                // Polled every frame until isLanded reports rest on a platform; only then can
                // another jump start.
                this.grannyState = (this.isLanded()) ? GrannyState.RUN : GrannyState.LAND;
                break;
            case GrannyState.SHOOT:
                break;
            case GrannyState.DASH:
                break;
            case GrannyState.RUN:
                this.grannyAnimator.SetInteger(this.grannyAnimationState, (int)GrannyState.RUN);
                break;
            case GrannyState.IDLE:
                this.grannyAnimator.SetInteger(this.grannyAnimationState, (int)GrannyState.IDLE);
                break;
            case GrannyState.DIE:
                // DIE likewise lasts one frame; DYING then keeps input off on every frame until
                // GrannyReset or GrannyRun changes the state.
                this.grannyAudioSource.clip = this.grannyAudioClips[1];
                this.grannyAudioSource.Play();

                this.grannyAnimator.SetInteger(this.grannyAnimationState, (int)GrannyState.DIE);
                this.grannyState = GrannyState.DYING;
                break;
            case GrannyState.DYING:
                this.grannyTouchEnabled = false;
                break;
            case GrannyState.NULL:
                break;
        }

        if (this.grannyTouchEnabled)
        {
            this.TouchEnd();
        }

        if (Debug.isDebugBuild)
        {
            Debug.Log(typeof(GrannyState).Name + " grannyState: => " + this.grannyState);
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        // Only obstacles whose names start with these prefixes are deadly; other collisions are
        // ignored, and so is a second one while she is dying.
        if (this.grannyState != GrannyState.DYING
            && (other.gameObject.name.StartsWith("Bin")
            || other.gameObject.name.StartsWith("Basketball")
            || other.gameObject.name.StartsWith("Skater")))
        {
            this.grannyState = GrannyState.DIE;
            // A held swipe would otherwise set her running again in the next frame.
            this.grannySwipeState = GrannySwipeState.NULL;
        }
    }

    void TouchBegin()
    {
        // Touch takes precedence; the mouse is read only when no finger is down, so the same code
        // serves both devices.
        if (Input.touchCount > 0)
        {
            // Only a new press starts a TAP and records its start point; later frames of the same
            // press keep the stored start.
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                this.grannySwipeState = GrannySwipeState.TAP;
                this.grannyTouchStart = Input.touches[0].position;
            }
        }
        else
        if (Input.GetMouseButtonDown(0))
        {
            this.grannySwipeState = GrannySwipeState.TAP;
            this.grannyTouchStart = Input.mousePosition;
        }

        Vector2 swipeDifference = Vector2.zero;

        // Drag is measured only while the press is still a TAP, so once a swipe is classified,
        // further movement is ignored until a new press.
        if (this.grannySwipeState == GrannySwipeState.TAP)
        {
            if (Input.touchCount > 0)
            {
                swipeDifference = Input.touches[0].position - this.grannyTouchStart;
            }
            else
            {
                swipeDifference = (Vector2)Input.mousePosition - this.grannyTouchStart;
            }
        }

        // Example with a deadzone of 100: a drag of (-150, 40) is longer than 100 and has |x| >
        // |y| with x < 0, so it becomes LEFT; a drag of (30, 120) becomes UP.
        if (swipeDifference.magnitude > this.grannySwipeDeadzone)
        {
            this.grannySwipeState = GrannySwipeState.NULL;

            float x = swipeDifference.x;
            float y = swipeDifference.y;

             // horizontal swipe
            if(Mathf.Abs(x) > Mathf.Abs(y))
            {
                if(x<0)
                {
                    this.grannySwipeState = GrannySwipeState.LEFT;
                }
                else
                {
                    this.grannySwipeState = GrannySwipeState.RIGHT;
                }
            }
            else
            {
                // A tie where |x| equals |y| falls into this vertical branch, and a y of zero or
                // below counts as DOWN.
                if(y > 0)
                {
                    this.grannySwipeState = GrannySwipeState.UP;
                }
                else
                {
                    this.grannySwipeState = GrannySwipeState.DOWN;
                }
            }
        }
    }

    void TouchEnd()
    {
        if (Input.touchCount > 0)
        {
            // Canceled is treated like a release, so an interrupted touch does not leave a swipe
            // pending.
            if (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
            {
                this.grannySwipeState = GrannySwipeState.NULL;
                this.grannyTouchStart = Vector2.zero;
            }
        }
        else
        if (Input.GetMouseButtonUp(0))
        {
            this.grannySwipeState = GrannySwipeState.NULL;
            this.grannyTouchStart = Vector2.zero;
        }
    }

    bool isLanded()
    {
        // Cleared first so that, when the query writes nothing, the null check below reads as no
        // overlap.
        this.grannyOtherColliders[0] = null;
        // The returned count is not used; only slot 0 is inspected.
        this.grannyCollider.OverlapCollider(this.grannyContactFilter, this.grannyOtherColliders);

        if (this.grannyOtherColliders[0] == null)
        {
            return false;
        }
        
        // distance and extent feed only the debug log below and do not affect the result.
        float distance = Vector2.Distance(this.grannyCollider.bounds.center, this.grannyOtherColliders[0].bounds.center);
        float extent = this.grannyCollider.bounds.extents.y + this.grannyOtherColliders[0].bounds.extents.y;
        
        bool isPlatform = this.grannyOtherColliders[0].name.StartsWith("Platform");
        // Landing needs both a collider whose name starts with Platform in the first slot and a
        // vertical velocity of exactly zero; overlapping a platform while still moving vertically
        // returns false.
        bool isResting = this.grannyRigidbody.velocity.y == 0;
        
        if (isPlatform && isResting)
        {
            return true;
        }
        
        if (Debug.isDebugBuild)
        {
            Debug.Log("isLanded() function debugging information: ");
            Debug.Log(typeof(float) + " distance: => " + distance);
            Debug.Log(typeof(float) + " extent: => " + extent);
            Debug.Log(typeof(float) + " grannyCollider.bounds.extents.y: => " + this.grannyCollider.bounds.extents.y);
            Debug.Log(typeof(float) + " others[0].bounds.extents.y: => " + this.grannyOtherColliders[0].bounds.extents.y);
        }
        
        return false;
    }
}
