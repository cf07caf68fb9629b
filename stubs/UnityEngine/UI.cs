// Stand-in for the Unity engine, written for this project and not Unity's code: the UI components
// and events that the scripts call. Nothing is drawn: each keeps the state that Unity would show.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Slider : Behaviour
    {
        float current;

        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();

        /// <summary>Kept between 0 and 1; a change calls the onValueChanged listeners.</summary>
        public float value
        {
            get => current;
            set
            {
                float clamped = value < 0f ? 0f : value > 1f ? 1f : value;
                if (clamped != current)
                {
                    current = clamped;
                    onValueChanged.Invoke(current);
                }
            }
        }
    }
}
