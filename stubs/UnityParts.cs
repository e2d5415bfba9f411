// Stand-in for Unity's physics, rendering, audio and UI components. No simulation and no drawing:
// rigidbodies move by their velocity, contacts are reported by the host, art is blank named objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionDetectionMode { Discrete, Continuous }
    public enum RigidbodyInterpolation { None, Interpolate }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1, drag, angularDrag;
        public bool useGravity = true;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyInterpolation interpolation;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = position - explosionPosition;
            float m = d.magnitude;
            // Here the force is added straight to velocity and mass is ignored, whereas Unity
            // applies a force that the physics step scales by mass.
            if (m <= explosionRadius) velocity += d.normalized * explosionForce * (1 - m / explosionRadius);
        }
    }

    public static class Physics
    {
        internal static List<(Collider, Collider)> contacts = new List<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var list = new List<Collider>();
            foreach (GameObject g in Engine.objects)
                foreach (Component c in g.comps)
                    if (c is Collider col && col.enabled && g.activeInHierarchy && Vector3.Distance(g.transform.position, position) <= radius) list.Add(col);
            return list.ToArray();
        }

        // Reported by the host: a and b begin to touch.
        public static void Touch(Collider a, Collider b)
        {
            contacts.Add((a, b));
            a.SendMessage("OnTriggerEnter", b);
            b.SendMessage("OnTriggerEnter", a);
        }

        // Reported by the host: a and b no longer touch.
        public static void Part(Collider a, Collider b)
        {
            if (!contacts.Remove((a, b)) && !contacts.Remove((b, a))) return;
            a.SendMessage("OnTriggerExit", b);
            b.SendMessage("OnTriggerExit", a);
        }

        internal static void Step()
        {
            foreach (GameObject g in Engine.objects.ToArray())
            {
                Rigidbody r = g.GetComponent<Rigidbody>();
                // Bodies move by velocity alone, with no gravity, drag or collisions, although
                // useGravity defaults to true as in Unity.
                if (r != null && g.activeInHierarchy) r.position += r.velocity * Time.deltaTime;
            }
            contacts.RemoveAll(c => !c.Item1.gameObject || !c.Item2.gameObject);
            foreach ((Collider a, Collider b) in contacts.ToArray())
                if (a.enabled && b.enabled)
                {
                    a.SendMessage("OnTriggerStay", b);
                    b.SendMessage("OnTriggerStay", a);
                }
        }
    }

    public class Texture : Object { }
    public class Mesh : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetTexture(string property, Texture texture) { textures[property] = texture; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys;
        public GradientAlphaKey[] alphaKeys;
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
    }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
        public Gradient colorGradient;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        internal Color startColor = Color.white;
        public void Play() { isPlaying = true; }
        public MainModule main { get { return new MainModule { ps = this }; } }

        public struct MainModule
        {
            internal ParticleSystem ps;
            public Color startColor { get { return ps.startColor; } set { ps.startColor = value; } }
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + clip.name); }
    }

    public class GUILayoutOption { }

    public static class GUILayout
    {
        /// <summary>
        /// Returns true only on the frame when the host's gui command has set Engine.guiPressed to
        /// this exact label. The layout options are ignored.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return Engine.guiPressed == text; }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Outline : Behaviour
    {
        public Color effectColor;
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }
}
