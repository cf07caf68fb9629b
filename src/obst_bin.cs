using UnityEngine;

public class obst_bin : MonoBehaviour
{

    private Rigidbody2D rb;
    public float obstacleSpeed;
    Vector2 velocity;
    void Awake()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        obstacleSpeed = 5f;
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Moves left at a constant speed with no reset, so the bin keeps going forever.
        velocity = new Vector2(-obstacleSpeed, 0);
        rb.MovePosition(rb.position + velocity * Time.deltaTime);

    }
}
