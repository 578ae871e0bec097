// Stand-in for the Unity engine's UI Toggle: an on/off switch raising onValueChanged when it changes.
// ToggleGroup stands in for the engine's toggle group: of its toggles one is on.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;
        ToggleGroup m_Group;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group { get { return m_Group; } set { m_Group = value; value.toggles.Add(this); } }

        // In a group, the toggle that is on stays on, and turning one on turns the others off first.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.toggles.Exists(t => t != this && t.isOn)) return;
                m_IsOn = value;
                if (value && m_Group != null) foreach (Toggle t in m_Group.toggles) if (t != this) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }
}
