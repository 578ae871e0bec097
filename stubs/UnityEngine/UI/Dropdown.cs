// Stand-in for the Unity engine's UI Dropdown: a list of options and the chosen index, raising onValueChanged on change.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        int m_Value;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public Text captionText { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        // The chosen index, kept within the options; -1 (nothing chosen) is kept as given.
        public int value
        {
            get { return m_Value; }
            set
            {
                value = Mathf.Clamp(value, -1, options.Count - 1);
                if (value == m_Value) return;
                m_Value = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }

        // Shows the chosen option's text in the caption.
        public void RefreshShownValue()
        {
            OptionData o = m_Value >= 0 && m_Value < options.Count ? options[m_Value] : null;
            if (captionText != null) captionText.text = o != null && o.text != null ? o.text : "";
        }

        public void AddOptions(List<string> list) { foreach (string s in list) options.Add(new OptionData(s)); RefreshShownValue(); }

        // Empties the list and goes back to the first index without raising onValueChanged.
        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
    }
}
