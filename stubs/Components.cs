// Stand-in for Unity: the built-in components, attributes, layers, Debug, Application and Cursor that the game's scripts use.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public bool flipX { get; set; }
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Rigidbody2D : Component
    {
        // Moves the transform every frame; there is no collision response
        public Vector2 velocity { get; set; }
    }

    public class ParticleSystem : Component
    {
        // While playing, the particles hit every collider within half a unit of the system
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    // An orthographic camera
    public class Camera : Component
    {
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = 16f / 9f;

        public static Camera main => EngineLoop.Active<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3(offset.x / (2 * orthographicSize * aspect) + 0.5f, offset.y / (2 * orthographicSize) + 0.5f, offset.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x - 0.5f) * 2 * orthographicSize * aspect, (position.y - 0.5f) * 2 * orthographicSize, position.z);
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers; other names get the next free layer from 8 up as they are first named
        static readonly List<string> layerNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>
        /// A name that is not yet known is added as a new layer here, from 8 upward, unlike Unity,
        /// which returns -1 for an undefined layer name.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layerNames.Contains(layerName))
                layerNames.Add(layerName);
            return layerNames.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, name) => mask | 1 << NameToLayer(name));
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void LogWarning(object message) => System.Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// Always false in this stub, whereas Unity returns true when running inside the Editor.
        /// </summary>
        public static bool isEditor => false;
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute { }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class HideInInspector : System.Attribute { }

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : System.Attribute { }

    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class TooltipAttribute : System.Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : System.Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}
