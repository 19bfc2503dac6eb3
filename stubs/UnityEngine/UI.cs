// Stand-in for the Unity engine: UI (Text, Image, Button, InputField, Slider, GridLayoutGroup), events, the event system and the scene manager.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal static void Run(Action a) { try { a(); } catch (Exception e) { Engine.Report(e); } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var c in calls.ToArray()) Run(() => c()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) Run(() => c(arg0)); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem standIn;
        /// <summary>
        /// Never null in this stub, because a missing event system is made on first read; Unity
        /// gives null when the scene has none.
        /// </summary>
        public static EventSystem current { get => standIn ??= new EventSystem(); set => standIn = value; }
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        /// <summary>
        /// Always false in this stub, where Unity's EventSystem checks whether the pointer is over
        /// a UI object.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void ClearEvents() => sceneLoaded = null;
        internal static void RaiseLoaded(Scene s)
        {
            var h = sceneLoaded;
            if (h == null) return;
            foreach (Events.UnityAction<Scene, LoadSceneMode> d in h.GetInvocationList())
                Events.UnityEventBase.Run(() => d(s, LoadSceneMode.Single));
        }
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        Color col = Color.white;
        public virtual Color color { get => col; set => col = value; }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string txt = "";
        public virtual string text { get => txt; set { value ??= ""; if (value == txt) return; txt = value; Engine.Show(this, value); } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent click = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => click; set => click = value; }
    }

    public class InputField : Selectable
    {
        string txt = "";
        public string text { get => txt; set => txt = value ?? ""; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float val, min, max = 1;
        SliderEvent changed = new SliderEvent();
        public float minValue { get => min; set { min = value; this.value = val; } }
        public float maxValue { get => max; set { max = value; this.value = val; } }
        public float value
        {
            get => val;
            set
            {
                float v = Mathf.Clamp(value, min, max);
                if (v == val) return;
                val = v; changed.Invoke(v);
            }
        }
        public SliderEvent onValueChanged { get => changed; set => changed = value; }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup { }
}
