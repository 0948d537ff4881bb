// A plain stand-in for the Unity engine, not the engine itself: the built-in components, input, time
// and physics queries that the game's scripts use. Nothing is drawn: a renderer only keeps its state,
// and every collider is a box around its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A perspective view from its transform, looking down its +z.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                // Returns the first enabled camera on an active object, whatever its tag; Unity's
                // Camera.main only takes a camera tagged MainCamera.
                foreach (Camera c in GameObject.Active<Camera>())
                    if (c.enabled)
                        return c;
                return null;
            }
        }

        float aspect => (float)Screen.width / Screen.height;
        float tanHalfFov => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        public Ray ViewportPointToRay(Vector3 p) => new Ray(transform.position,
            transform.rotation * new Vector3((2 * p.x - 1) * tanHalfFov * aspect, (2 * p.y - 1) * tanHalfFov, 1));

        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((v.x / (v.z * tanHalfFov * aspect) + 1) / 2 * Screen.width, (v.y / (v.z * tanHalfFov) + 1) / 2 * Screen.height, v.z);
        }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (Collider c in GameObject.Active<Collider>())
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0)
                    yield return c;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            bool found = false;
            foreach (Collider c in Colliders(layerMask))
            {
                // A ray that starts inside a box hits it at distance 0 here, while Unity's
                // Physics.Raycast does not detect colliders that contain the ray's origin.
                if (c.bounds.IntersectRay(ray, out float d) && d <= maxDistance)
                {
                    maxDistance = d;
                    found = true;
                    hit = new RaycastHit { point = ray.GetPoint(d), transform = c.transform };
                }
            }
            return found;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            foreach (Collider c in Colliders(layerMask))
                if (Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius)
                    return true;
            return false;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        internal abstract Vector3 boxSize { get; }
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(boxSize, transform.localScale));
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 boxSize => size;
    }

    /// <summary>Upright: its box is the radius wide and the height tall.</summary>
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 boxSize => new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// Here the bounds are the transform's scale around its position; Unity takes them from the
        /// mesh.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.localScale);
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();
        internal MaterialPropertyBlock propertyBlock;
        public void SetBlendShapeWeight(int index, float value) => blendShapeWeights[index] = value;
        public float GetBlendShapeWeight(int index) => blendShapeWeights.TryGetValue(index, out float w) ? w : 0f;
        public void SetPropertyBlock(MaterialPropertyBlock properties) => propertyBlock = properties;
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Nothing is simulated here: useGravity is only stored, where Unity would make the body
        /// fall.
        /// </summary>
        public bool useGravity = true;
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>A handle that writes through to its particle system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    public enum AvatarIKGoal { LeftHand, RightHand }

    /// <summary>Keeps the look-at and IK values that scripts set; no skeleton is posed.</summary>
    public class Animator : Behaviour
    {
        readonly Vector3[] ikPositions = new Vector3[2];
        readonly float[] ikWeights = new float[2];
        public Vector3 lookAtPosition { get; private set; }
        public float lookAtWeight { get; private set; }
        public float lookAtBodyWeight { get; private set; }

        public void SetLookAtPosition(Vector3 position) => lookAtPosition = position;

        public void SetLookAtWeight(float weight, float bodyWeight)
        {
            lookAtWeight = weight;
            lookAtBodyWeight = bodyWeight;
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) => ikPositions[(int)goal] = position;
        public Vector3 GetIKPosition(AvatarIKGoal goal) => ikPositions[(int)goal];
        public void SetIKPositionWeight(AvatarIKGoal goal, float weight) => ikWeights[(int)goal] = weight;
        public float GetIKPositionWeight(AvatarIKGoal goal) => ikWeights[(int)goal];
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here; Unity's Screen.width and height follow the game's window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host's loop stops on it.</summary>
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;
    }

    /// <summary>The host sets what is held; a Down is true in the one frame after the press.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
        public static Vector3 mousePosition { get; private set; }

        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
        /// <summary>
        /// Any button other than 0 reads Fire2 here, where Unity's GetMouseButton(2) is the middle
        /// button.
        /// </summary>
        public static bool GetMouseButton(int button) => GetButton(button == 0 ? "Fire1" : "Fire2");
        public static bool GetKey(KeyCode key) => GetButton("key " + key);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown("key " + key);
        public static void SetKey(KeyCode key, bool down) => SetButton("key " + key, down);

        public static void SetButton(string buttonName, bool down)
        {
            if (!down)
                held.Remove(buttonName);
            else if (held.Add(buttonName))
                pressed.Add(buttonName);
        }

        internal static void EndFrame() => pressed.Clear();

        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            pressed.Clear();
            mousePosition = Vector3.zero;
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks its transform straight at the destination; there is no navigation mesh.</summary>
    public class NavMeshAgent : Behaviour
    {
        public bool isStopped;
        public float speed = 3.5f;
        Vector3 destination;
        bool hasDestination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            // Always returns true here; Unity's SetDestination can return false.
            return true;
        }

        internal void Advance(float dt)
        {
            if (isStopped || !hasDestination)
                return;
            Vector3 toGo = destination - transform.position;
            transform.position = toGo.magnitude <= speed * dt ? destination : transform.position + toGo.normalized * (speed * dt);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}
