// Stand-in for Unity's UI, events and scene management (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.SceneManagement): the members that the game's scripts use. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToList()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        bool on = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        // A change, by a click or by a script, fires onValueChanged.
        public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int current;

        // Kept within the options; a new value fires onValueChanged.
        public int value
        {
            get => current;
            set { value = Math.Max(0, Math.Min(value, options.Count - 1)); if (current == value) return; current = value; onValueChanged.Invoke(value); }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<OptionData> options) => this.options.AddRange(options);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys the current scene's objects (not those kept across loads), makes the named
        // scene's objects as the host registered in Engine.Scenes, then wakes them.
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}
