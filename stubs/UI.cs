// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and the
// UnityEngine.Rendering namespace: only the members the scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a_arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction a_call) { m_listeners.Add(a_call); }

        /// <summary>Calls each listener; an exception is logged and ends only that listener.</summary>
        public void Invoke()
        {
            foreach (var listener in m_listeners.ToArray())
            {
                try { listener(); }
                catch (Exception e) { Console.Error.WriteLine(e); }
            }
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a_call) { m_listeners.Add(a_call); }

        public void Invoke(T0 a_arg0)
        {
            foreach (var listener in m_listeners.ToArray())
            {
                try { listener(a_arg0); }
                catch (Exception e) { Console.Error.WriteLine(e); }
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>The scripts name this namespace in a using directive and call nothing in it.</summary>
    internal static class NamespaceMarker { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }

    public class Toggle : Behaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_isOn;

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// A plain field: Unity's Slider clamps value to its minValue..maxValue range and fires
        /// onValueChanged, and this stub does neither.
        /// </summary>
        public float value;
    }

    public class Scrollbar : Behaviour
    {
        /// <summary>
        /// Unity's Scrollbar clamps value to 0..1, but this field keeps whatever is assigned.
        /// </summary>
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public Scrollbar verticalScrollbar;
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string a_text) { text = a_text; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        public Text captionText;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int m_value;

        /// <summary>Clamped to the options; shows the picked option in the caption and fires
        /// onValueChanged when it changes.</summary>
        public int value
        {
            get { return m_value; }
            set
            {
                int clamped = Math.Max(0, Math.Min(value, options.Count - 1));
                if (clamped == m_value) return;
                m_value = clamped;
                RefreshShownValue();
                onValueChanged.Invoke(m_value);
            }
        }

        public void AddOptions(List<string> a_options)
        {
            foreach (var option in a_options) options.Add(new OptionData(option));
            RefreshShownValue();
        }

        void RefreshShownValue()
        {
            if (captionText && m_value < options.Count) captionText.text = options[m_value].text;
        }
    }
}
