// Stand-in for Unity (UnityEngine), written from what DroneMod and its example call. No rendering, physics or
// networking; a transform carries a position only. Simulation.Step is the stand-in's own fixed-step loop, not Unity's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            return ReferenceEquals(x, y) || !x && !y;
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Only a GameObject can be cloned here. Its components become shallow member copies and
        /// child transforms are not copied, while Unity clones the whole hierarchy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = source.transform.position;
            foreach (var component in source.components)
            {
                if (!(component is Transform))
                {
                    copy.Attach((Component)component.MemberwiseClone());
                }
            }
            return copy as T;
        }

        /// <summary>
        /// Destruction happens at once and sends no OnDisable or OnDestroy, whereas Unity defers it
        /// to the end of the frame and sends those messages.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                GameObject.live.Remove(gameObject);
                foreach (var component in gameObject.components)
                {
                    component.destroyed = true;
                }
                foreach (var child in gameObject.transform.children.ToList())
                {
                    Destroy(child.gameObject);
                }
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.live.SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            live.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)Attach(Activator.CreateInstance<T>());
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.Send("Awake");
                if (behaviour.enabled)
                {
                    behaviour.Send("OnEnable");
                }
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            get { return parentTransform ? parentTransform.position + localPosition : localPosition; }
            set { localPosition = parentTransform ? value - parentTransform.position : value; }
        }

        /// <summary>
        /// Only the position offset is applied; Unity's TransformPoint also applies rotation and
        /// scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            return this.position + position;
        }
    }

    public class MonoBehaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Send(value ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal void Send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public static class Simulation
    {
        /// <summary>
        /// Only FixedUpdate is sent each step; Start, Update and the other Unity loop messages are
        /// never called in this stub.
        /// </summary>
        public static void Step(int steps)
        {
            for (var i = 0; i < steps; i++)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var behaviour in GameObject.live.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()))
                {
                    if (behaviour && behaviour.enabled)
                    {
                        behaviour.Send("FixedUpdate");
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float fixedTime;
        public static float fixedDeltaTime = 0.02f;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() => string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color { r = c.r / 255f, g = c.g / 255f, b = c.b / 255f, a = c.a / 255f };
    }

    public struct LayerMask { }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Material : Object
    {
        internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetTexture(string name, Texture value) => properties[name] = value;
        public void SetColor(string name, Color value) => properties[name] = value;
    }

    public class Collider : Component { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials;
    }

    public class TrailRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        internal MinMaxGradient startColor;
        internal bool colorOverLifetimeEnabled = true;

        public MainModule main => new MainModule { system = this };
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxGradient startColor { set { system.startColor = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem system;
            public bool enabled { set { system.colorOverLifetimeEnabled = value; } }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }
        }
    }

    public class AssetBundle : Object
    {
        string[] assetNames;

        /// <summary>
        /// The stream is read as text with one asset name per line, unlike Unity, which parses a
        /// binary bundle.
        /// </summary>
        public static AssetBundle LoadFromStream(Stream stream)
        {
            var names = new StreamReader(stream).ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            return new AssetBundle { assetNames = names };
        }

        /// <summary>
        /// Each call makes a new empty asset named after the request, unlike Unity, which returns
        /// the asset stored in the bundle.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (!assetNames.Contains(name))
            {
                return null;
            }
            var asset = Activator.CreateInstance<T>();
            asset.name = name;
            return asset;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Only these two paths yield an asset, and it is built fresh on each call. The prefab is a
        /// live scene object that receives FixedUpdate, while Unity loads project assets that are
        /// not in the scene.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            switch (path.ToLowerInvariant())
            {
                case "textures/miscicons/texwipicon":
                    return new Sprite { name = "texWIPIcon" } as T;
                case "prefabs/effects/orbeffects/infusionorbeffect":
                    var prefab = new GameObject("InfusionOrbEffect");
                    prefab.AddComponent<ParticleSystem>();
                    prefab.AddComponent<ParticleSystem>();
                    prefab.AddComponent<TrailRenderer>().materials = new[] { new Material() };
                    prefab.AddComponent<RoR2.OrbEffect>();
                    return prefab as T;
            }
            return null;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent { }

    public abstract class UnityEvent<T0>
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}
