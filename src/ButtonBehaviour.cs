/*
 * Makes a UI element wobble. On start it picks a random delay and speed from each Inspector
 * min–max pair. Every frame it then grows or shrinks its RectTransform's x and y scale and turns
 * it about the z axis. Each motion reverses whenever its own timer passes its own delay, so the
 * scale and rotation reversals drift out of step with each other.
 */
using System;

using UnityEngine;

public class ButtonBehaviour
    : MonoBehaviour
{
    [Range(0, 100)]
    public float scaleDelayTimeMin;

    [Range(0, 100)]
    public float scaleDelayTimeMax;

    [Range(0, 100)]
    public float scaleSpeedMin;

    [Range(0, 100)]
    public float scaleSpeedMax;

    [Range(0, 100)]
    public float rotateDelayTimeMin;

    [Range(0, 100)]
    public float rotateDelayTimeMax;

    [Range(0, 100)]
    public float rotateSpeedMin;

    [Range(0, 100)]
    public float rotateSpeedMax;

    public bool rotateStartClockWise = true;

    private float scaleSpeed;

    private float scaleDelayTime;

    private float scaleTimer;

    /// <summary>
    /// Starts at +1, so the first phase grows the element; for example, scaleSpeed 0.2 and a delay
    /// of 1 add about 0.2 to x and y before it flips and shrinks back at the same rate.
    /// </summary>
    private float scaleDirection = 1;

    private float rotateSpeed;

    private float rotateDelayTime;

    private float rotateTimer;

    private float rotateDirection = -1;

    // Start is called before the first frame update
    private void Start()
    {
        this.scaleDelayTime = UnityEngine.Random.Range(this.scaleDelayTimeMin, this.scaleDelayTimeMax);
        this.scaleSpeed = UnityEngine.Random.Range(this.scaleSpeedMin, this.scaleSpeedMax);
        
        this.rotateDelayTime = UnityEngine.Random.Range(this.rotateDelayTimeMin, this.rotateDelayTimeMax);
        this.rotateSpeed = UnityEngine.Random.Range(this.rotateSpeedMin, this.rotateSpeedMax);
        
        // Pre-turns by half of rotateSpeed degrees against the first swing; with rotateSpeed 10
        // and rotateDirection -1 this is +5 degrees before Update starts turning at -10 degrees
        // per second.
        this.transform.Rotate(Vector3.forward, 0.5f * rotateSpeed * -1.0f * rotateDirection);
    }

    // Update is called once per frame
    private void Update()
    {
        this.scaleTimer += Time.deltaTime;
        this.rotateTimer += Time.deltaTime;
        
        if (this.scaleTimer > this.scaleDelayTime)
        {
            // Resetting to zero rather than subtracting the delay drops the overshoot, so each
            // phase lasts the delay plus up to one frame.
            this.scaleTimer = 0.0f;
            this.scaleDirection *= -1;
        }

        if (this.rotateTimer > this.rotateDelayTime)
        {
            this.rotateTimer = 0.0f;
            this.rotateDirection *= -1;
        }

        var rectTransform = this.GetComponent<RectTransform>();
        var scale = rectTransform.localScale;

        var speed = this.scaleDirection * this.scaleSpeed * Time.deltaTime;
        scale.x += speed;
        scale.y += speed;

        rectTransform.localScale = scale;
        
        this.transform.Rotate(Vector3.forward, this.rotateDirection * this.rotateSpeed * Time.deltaTime);
    }
}
