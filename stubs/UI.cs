// Stand-in for Unity's UI (UnityEngine.UI.Button, Image, Slider, UnityEngine.CanvasGroup, UnityEngine.Events,
// the pointer handlers of UnityEngine.EventSystems) and TextMesh Pro's TextMeshProUGUI: nothing is
// drawn; the host reads the texts and values and sends the pointer events.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Listeners.Add(call);

        public void RemoveListener(UnityAction call) => m_Listeners.Remove(call);

        public void RemoveAllListeners() => m_Listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction listener in m_Listeners.ToArray())
            {
                listener();
            }
        }
    }

    /// <summary>
    /// Unlike Unity's UnityEvent&lt;T0&gt;, this stub has no RemoveListener or RemoveAllListeners,
    /// so its listeners cannot be taken off.
    /// </summary>
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => m_Listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in m_Listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public bool interactable = true;

        /// <summary>
        /// The Image beside the button.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Slider : Behaviour
    {
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();

        [SerializeField]
        float m_Value;

        /// <summary>
        /// Kept within the slider's range, 0 to 1; a change is sent to onValueChanged.
        /// </summary>
        public float value
        {
            get => m_Value;
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (clamped != m_Value)
                {
                    m_Value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
