/*
 * Binds a UI Slider to the volume of several audio sources. On start it subscribes to the slider
 * and then sets the slider from the first source's volume. Every later change writes the slider
 * value to every source. OnClick shows or hides the object this component is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderBehaviour
    : MonoBehaviour
{
    public AudioSource[] audioSources;

    private Slider slider;
    
    public void OnClick()
    {
        this.gameObject.SetActive(!this.gameObject.activeSelf);
    }
    
    // Start is called before the first frame update
    private void Start()
    {
        this.slider = this.gameObject.GetComponent<Slider>();
        
        if (this.slider)
        {
            // The listener is added before the value is set, so if the first source's volume
            // differs from the slider's current value, the change event fires and copies that
            // volume to all the sources.
            this.slider.onValueChanged.AddListener((a) => {
                OnValueChanged();
            });
            
            // Needs at least one assigned audio source.
            this.slider.value = audioSources[0].volume;
        }
        
        if (Debug.isDebugBuild)
        {
            if (this.slider == null)
            {
                Debug.Log(typeof(Slider).Name + " slider is null: => " + this.slider);
            }
            
            if (this.audioSources == null)
            {
                Debug.Log(typeof(AudioSource[]).Name + " audioSources is null: => " + this.audioSources);
            }
        }
    }
    
    private void OnValueChanged()
    {
        foreach (AudioSource audioSource in this.audioSources)
        {
            audioSource.volume = this.slider.value;
        }
    }
}
