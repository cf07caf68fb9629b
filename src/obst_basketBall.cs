/*
 * Moves a basketball obstacle left only while the player's capsule collider touches the
 * SegmentBasketball box collider. Once the player has been away for longer than respawnDelay, the
 * ball snaps back to a fixed local position, with respawnTimer counting the time apart.
 */
using UnityEngine;

public class obst_basketBall : MonoBehaviour
{
    private Rigidbody2D rb;
    public float obstacleSpeed;
    Vector2 velocity;

    [SerializeField]private GameObject SegmentBasketball;
    bool isPlayerTouching;

    public float respawnTimer;
    public float respawnDelay = 3f;
    void Awake()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        // Overrides any value set in the inspector with 4 units per second.
        obstacleSpeed = 4f;

    }

    // Start is called before the first frame update
    void Start()
    {
        transform.Translate(6f, -2f, 0f);
        // Because the timer starts at the delay, the first frame without contact already passes
        // the check and resets the position.
        respawnTimer = respawnDelay;

    }

    // Update is called once per frame
    void Update()
    {

        respawnTimer += Time.deltaTime;
        // Requires an object tagged "Player" that has a CapsuleCollider2D on itself or a child.
        isPlayerTouching = SegmentBasketball.GetComponent<BoxCollider2D>().IsTouching(GameObject.FindWithTag("Player").GetComponentInChildren<CapsuleCollider2D>());
        Debug.Log(isPlayerTouching);
        if (isPlayerTouching)
        {
            velocity = new Vector2(-obstacleSpeed, 0);
            // At 4 units per second and a frame time of 0.02 s, each step moves the ball 0.08
            // units left.
            rb.MovePosition(rb.position + velocity * Time.deltaTime);
            respawnTimer = 0f;

        }

        else if (respawnTimer > respawnDelay)
        {
            InitialPosition();

        }

    }

    void InitialPosition()
    {
        transform.localPosition = new Vector3(6f, -2f, 0f);
    }
}
