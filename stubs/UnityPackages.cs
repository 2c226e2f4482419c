// Stand-in for the Unity packages that the scripts name (uGUI, TextMesh Pro, the Input System and
// the namespaces named only in using directives): only what the scripts call, with no rendering and
// no devices. The host clicks a button with onClick.Invoke and plugs pads into Gamepad.all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private Action m_Listeners;

            public void AddListener(Action call)
            {
                m_Listeners += call;
            }

            public void Invoke()
            {
                m_Listeners?.Invoke();
            }
        }
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.InputSystem
{
    public class Gamepad
    {
        public static readonly List<Gamepad> all = new List<Gamepad>();
        public string name;
        public readonly StickControl leftStick = new StickControl();
    }

    public class StickControl
    {
        public readonly ButtonControl left = new ButtonControl();
        public readonly ButtonControl right = new ButtonControl();
    }

    public class ButtonControl
    {
        public bool isPressed;
    }
}

// Named only in using directives: a namespace needs one type to exist, and no script calls any.
namespace DG.Tweening { class Unused { } }
namespace UnityEngine.EventSystems { class Unused { } }
namespace UnityEngine.SceneManagement { class Unused { } }
namespace UnityEngine.InputSystem.UI { class Unused { } }
