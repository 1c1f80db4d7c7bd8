// Stand-in for the Unity engine's UI and events, written so the game's scripts run without Unity.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string value = "";

        // After the scene's start a change is printed: text OBJECTNAME: VALUE.
        public string text
        {
            get => value;
            set
            {
                if (value != this.value && Runner.started)
                    Runner.Print("text " + gameObject.name + ": " + value);
                this.value = value;
            }
        }
    }

    public class Image : Component
    {
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class RawImage : Component
    {
        public Texture texture;
        public Color color = Color.white;
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
