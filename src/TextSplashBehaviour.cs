/*
 * Pulses a UI text. After ResetTimer, the text grows at scaleSpeed per second in x and y until
 * scaleDelay has passed, and its scale is then set back to 1 every frame. Start sets the timer to
 * the delay, so nothing pulses until ResetTimer is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextSplashBehaviour
    : MonoBehaviour
{
    public Text text;

    public RectTransform rectTransform;

    public float scaleSpeed;

    public float scaleDelay;
    
    public float scaleTimer;

    public Vector3 scale = Vector3.zero;
    
    public float scaleDirection = 1;

    public void ResetTimer()
    {
        this.scaleTimer = 0.0f;
    }
    
    private void Start()
    {
        this.text = GetComponent<Text>();
        this.scale = Vector3.zero;
        this.rectTransform = this.GetComponent<RectTransform>();

        this.scaleDirection = 1;
        this.scaleTimer = this.scaleDelay;
    }

    private void Update()
    {
        // While the text starts with 0, the scale is left as it is and the timer does not advance,
        // so a pulse resumes where it stopped.
        if (this.text.text.StartsWith("0"))
        {
            return;
        }

        this.scaleTimer += Time.deltaTime;

        if (this.scaleTimer > this.scaleDelay)
        {
            this.scale = this.rectTransform.localScale;
            this.scale.x = 1.0f;
            this.scale.y = 1.0f;
            this.rectTransform.localScale = this.scale;
            return;
        }

        // Example: scaleSpeed 2 and scaleDelay 0.25 grow x and y by about 0.5, and the first frame
        // past the delay sets them back to 1; z is never changed.
        var speed = this.scaleSpeed * this.scaleDirection * Time.deltaTime;

        this.scale = this.rectTransform.localScale;
        this.scale.x += speed;
        this.scale.y += speed;
        this.rectTransform.localScale = this.scale;
    }
}
