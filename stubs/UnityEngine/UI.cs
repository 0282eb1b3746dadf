// Stand-in for Unity's UnityEngine.UI, TextMeshPro (TMPro), UnityEngine.Audio and
// UnityEngine.SceneManagement: the widgets, the mixer and scene loading that the game's scripts use.
// Not Unity; the player clicks and moves the widgets through the public members below.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A click does nothing while the button is off or not interactable.</summary>
        public void Click()
        {
            if (gameObject.activeInHierarchy && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        [SerializeField] private float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => m_Value;
            set
            {
                // Clamps to a fixed 0 to 1, whereas Unity's Slider clamps to its minValue and
                // maxValue, which default to 0 and 1.
                float clamped = System.Math.Clamp(value, 0f, 1f);
                if (clamped != m_Value)
                {
                    m_Value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        [SerializeField] private bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (value != m_IsOn)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        [SerializeField] private int m_Value;
        public List<string> options = new List<string>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get => m_Value;
            set
            {
                int clamped = System.Math.Clamp(value, 0, System.Math.Max(options.Count - 1, 0));
                if (clamped != m_Value)
                {
                    m_Value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> added) => options.AddRange(added);

        /// <summary>
        /// Empty here; TextMeshPro's version updates the caption to show the selected option.
        /// </summary>
        public void RefreshShownValue()
        {
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public readonly SortedDictionary<string, float> values = new SortedDictionary<string, float>();

        /// <summary>
        /// Always reports success, whereas Unity's AudioMixer.SetFloat returns false when no
        /// exposed parameter has that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Replaces the loaded scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
