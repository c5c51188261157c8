// Stand-in for the Unity engine's UI and events (UnityEngine.UI, UnityEngine.Events) and for the
// TextMeshPro package (TMPro): widgets that keep their values and fire their events; nothing is drawn.
// Plain own code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic
    {
        private float fill = 1;

        public Sprite sprite;
        public float alphaHitTestMinimumThreshold;

        /// <summary>Held to 0..1.</summary>
        public float fillAmount
        {
            get => fill;
            set => fill = Math.Clamp(value, 0f, 1f);
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        private float current;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>onValueChanged fires when the value changes.</summary>
        public float value
        {
            get => current;
            set
            {
                // The value is neither clamped nor rounded here. Unity holds a slider's value
                // between minValue and maxValue, 0 to 1 by default, and rounds it when
                // wholeNumbers is set.
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : Selectable
    {
        private bool on;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public class TextMeshProUGUI : Graphic
    {
        public string text = "";

        public void SetText(string sourceText, bool syncTextInputBox = true)
        {
            text = sourceText;
        }

        /// <summary>Fills {0} to {2} with the numbers.</summary>
        public void SetText(string sourceText, float arg0, float arg1, float arg2)
        {
            float[] args = { arg0, arg1, arg2 };
            // Only a bare {0}, {1} or {2} is filled, using the invariant culture. A decimal-places
            // form such as {0:2}, which TextMeshPro formats, is left in the text unchanged.
            text = Regex.Replace(sourceText, @"\{([0-2])\}", m => args[m.Groups[1].Value[0] - '0'].ToString(CultureInfo.InvariantCulture));
        }
    }

    public class TMP_Dropdown : Selectable
    {
        private int current;

        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get => current;
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
