/*
 * Animates a pickup and collects it. Start picks a random delay and speed for each motion, and
 * every frame the pickup rotates about z and moves along its own y axis. Each motion reverses when
 * its own timer passes its delay. Start also fetches the TunnelBehaviour and AudioSource of the
 * GameObject named Tunnel. When a collider whose name starts with Granny enters the trigger, the
 * pickup awards points through that TunnelBehaviour, plays that sound and deactivates itself.
 */
using UnityEngine;

public class CollectableBehaviour
    : MonoBehaviour
{
    [Range(0, 100)]
    public float jumpingDelayTimeMin;

    [Range(0, 100)]
    public float jumpingDelayTimeMax;

    [Range(0, 100)]
    public float jumpingSpeedMin;

    [Range(0, 100)]
    public float jumpingSpeedMax;

    [Range(0, 100)]
    public float rotateDelayTimeMin;

    [Range(0, 100)]
    public float rotateDelayTimeMax;

    [Range(0, 100)]
    public float rotateSpeedMin;

    [Range(0, 100)]
    public float rotateSpeedMax;

    public bool rotateStartClockWise = true;
    
    float jumpingDirection = 1;
    
    float jumpingSpeed;

    float jumpingDelayTime;

    float jumpingTimer;
    
    float rotateDirection = -1;

    float rotateSpeed;

    float rotateDelayTime;

    float rotateTimer;
    
    TunnelBehaviour tunnelBehaviour;
    
    AudioSource collectableAudioSource;
    
    // Start is called before the first frame update
    private void Start()
    {
        // Find matches the exact name, so the scene needs an object named Tunnel carrying both a
        // TunnelBehaviour and an AudioSource on the same GameObject.
        this.tunnelBehaviour = GameObject.Find("Tunnel").GetComponent<TunnelBehaviour>();
        this.collectableAudioSource = this.tunnelBehaviour.GetComponent<AudioSource>();

        this.rotateDelayTime = UnityEngine.Random.Range(this.rotateDelayTimeMin, this.rotateDelayTimeMax);
        this.rotateSpeed = UnityEngine.Random.Range(this.rotateSpeedMin, this.rotateSpeedMax);

        // Pre-turns by half of rotateSpeed degrees against the first swing, since rotateDirection
        // starts at -1.
        this.transform.Rotate(Vector3.forward, 0.5f * rotateSpeed * -1.0f * rotateDirection);
        
        this.jumpingDelayTime = UnityEngine.Random.Range(this.jumpingDelayTimeMin, this.jumpingDelayTimeMax);
        this.jumpingSpeed = UnityEngine.Random.Range(this.jumpingSpeedMin, this.jumpingSpeedMax);

        if (Debug.isDebugBuild)
        {
            if (this.tunnelBehaviour == null)
            {
                Debug.Log(typeof(TunnelBehaviour).Name + " tunnelBehaviour is null: => " + this.tunnelBehaviour);
            }

            if (this.collectableAudioSource == null)
            {
                Debug.Log(typeof(AudioSource).Name + " collectableAudioSource is null: => " + this.collectableAudioSource);
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        this.rotateTimer += Time.deltaTime;
        
        if (this.rotateTimer > this.rotateDelayTime)
        {
            this.rotateTimer = 0.0f;
            this.rotateDirection *= -1;
        }
        
        this.jumpingTimer += Time.deltaTime;
        
        if (this.jumpingTimer > this.jumpingDelayTime)
        {
            this.jumpingTimer = 0.0f;
            this.jumpingDirection *= -1;
        }
        
        this.transform.Rotate(Vector3.forward, this.rotateDirection * this.rotateSpeed * Time.deltaTime);
        
        // Space.Self moves along the pickup's local y axis, which tilts with its rotation, so the
        // bob leans as the pickup swings.
        this.transform.Translate(0, this.jumpingDirection * this.jumpingSpeed * Time.deltaTime, 0, Space.Self);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.name.StartsWith("Granny"))
        {
            this.tunnelBehaviour.AddExtraPoints(2.0f);
            // The sound plays on the tunnel's AudioSource, so deactivating this object on the next
            // line does not cut it off.
            this.collectableAudioSource.Play();
            // Deactivating stops Update and further trigger events, so the points are awarded once
            // per activation.
            this.gameObject.SetActive(false);
        }
    }
}
