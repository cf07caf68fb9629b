/*
 * Moves a skater obstacle left at 6 units per second only while the player touches the
 * SegmentSkater box collider. After more than respawnDelay seconds without contact it returns to a
 * fixed local position. Contact resets respawnTimer to zero, and the timer grows every frame.
 */
using UnityEngine;

public class obst_skater : MonoBehaviour
{
    private Rigidbody2D rb;
    public float obstacleSpeed;
    Vector2 velocity;

    [SerializeField]private GameObject SegmentSkater;
    bool isPlayerTouching;
    
    
    public float respawnTimer;
    public float respawnDelay = 3f;
    void Awake()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        obstacleSpeed = 6f;

    }

    // Start is called before the first frame update
    void Start()
    {
        transform.Translate(5f, 0.2f, 0f);
        

    }

    // Update is called once per frame
    void Update()
    {
        
        respawnTimer += Time.deltaTime;
        
        // Requires an object tagged "Player" that has a CapsuleCollider2D on itself or a child.
        isPlayerTouching = SegmentSkater.GetComponent<BoxCollider2D>().IsTouching(GameObject.FindWithTag("Player").GetComponentInChildren<CapsuleCollider2D>());
        
        if (isPlayerTouching)
        {
            velocity = new Vector2(-obstacleSpeed, 0);
            rb.MovePosition(rb.position + velocity * Time.deltaTime);
            // Zeroing the timer on each frame of contact means the reset waits for respawnDelay
            // seconds after the player last touched.
            respawnTimer = 0f;
        }
        else 
        {
            InitialPosition();
           
        }

    }

     void InitialPosition()
    {
        // Called on every frame without contact, but it moves the skater only once the timer has
        // passed the delay, for example more than 3 seconds with the default setting.
        if (respawnTimer > respawnDelay)
        {
            transform.localPosition = new Vector3(5f, -2.2f, 0f);
        }

    }
}
