// Stand-in for Unity's engine (UnityEngine): the built-in components and asset types the game uses.
// Nothing is drawn or heard; the camera maps points plainly and AudioSource prints what it plays.
using System;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        // Scrolling a texture has no effect without a renderer.
        public void SetTextureOffset(string name, Vector2 value)
        {
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;

        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Animator : Behaviour
    {
        // No animations are played.
        public void SetTrigger(string name)
        {
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    // A box of `size` centred on the object's x, y; see EngineLoop for OnTriggerStay2D.
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = Vector2.one;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first active camera tagged "MainCamera".
        public static Camera main
        {
            get { return EngineLoop.components.OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera") && EngineLoop.Live(c.gameObject)); }
        }

        // Plain: x and y within 10 units of the camera map to 0..1; z is the distance along z.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(0.5f + (position.x - c.x) / 20f, 0.5f + (position.y - c.y) / 20f, position.z - c.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public void Play()
        {
            Console.WriteLine("[sound] play " + clip?.name + (loop ? " (loop)" : "") + " volume " + volume);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            Console.WriteLine("[sound] effect " + clip?.name + " volume " + volume * volumeScale);
        }
    }
}
