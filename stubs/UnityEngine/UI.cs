// Stand-in for the engine's UI and event types: components only keep their state; nothing is drawn and a Button never clicks by itself (call onClick.Invoke()).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();

        // Listeners added or removed while invoking take effect from the next Invoke.
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }

    public class Image : Behaviour { public Sprite sprite; }

    public class Selectable : Behaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float m_MinValue, m_MaxValue = 1f, m_Value;

        // Like the engine's: value stays within [minValue, maxValue], and changing a bound clamps it again.
        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
        public float value
        {
            get => m_Value;
            set => m_Value = value < m_MinValue ? m_MinValue : value > m_MaxValue ? m_MaxValue : value;
        }
    }

    public class InputField : Selectable { public string text = ""; }

    public class ScrollRect : Behaviour { }
}
