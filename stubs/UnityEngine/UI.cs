// Stand-in for Unity's engine UI parts: UnityEngine.UI, .Events, .EventSystems, .U2D, TextMeshPro's
// TMPro, and the namespaces the game imports without using (SceneManagement, Networking, Assertions).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        [SerializeField] private Material m_Material;

        public Material material
        {
            // Each graphic lazily gets its own new Material, where Unity falls back to a shared
            // default material.
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class HorizontalLayoutGroup : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    // The host calls these when the pointer presses, releases, clicks or leaves the object.
    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name)
        {
            // Never null here: any name gives a new blank sprite, where Unity returns null for a
            // name that is not in the atlas.
            return new Sprite { name = name };
        }
    }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object
    {
    }

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
        public TMP_FontAsset font;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
