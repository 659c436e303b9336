// A stand-in for the Unity engine: what src/ and the example call, with no physics and no drawing.
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 back => new(0, 0, -1);
    public static Vector3 left => new(-1, 0, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 down => new(0, -1, 0);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}

public static class ColorUtility
{
    public static bool TryParseHtmlString(string htmlString, out Color color)
    {
        color = default;
        // Only #RRGGBB and #RRGGBBAA are accepted in this stub, unlike Unity, which also takes
        // #RGB, #RGBA and colour names.
        if (htmlString.Length is not (7 or 9) || htmlString[0] != '#'
            || !uint.TryParse(htmlString[1..].PadRight(8, 'F'), NumberStyles.AllowHexSpecifier, null, out uint value))
        {
            return false;
        }
        color = new Color((value >> 24) / 255f, (value >> 16 & 255) / 255f, (value >> 8 & 255) / 255f, (value & 255) / 255f);
        return true;
    }
}

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // The rotation argument is ignored and the copy keeps the original's angles, unlike Unity,
        // which gives the copy the rotation passed.
        var copy = original.Copy(original.name + "(Clone)");
        copy.transform.position = position;
        return copy;
    }

    public static void Destroy(GameObject gameObject)
    {
        // The object leaves the scene at once, unlike Unity, which destroys it only after the
        // current Update loop.
        Engine.scene.Remove(gameObject);
        gameObject.transform.children.ForEach(child => Destroy(child.gameObject));
    }

    internal Object Clone() => (Object)MemberwiseClone();
}

public class Material : Object
{
    public Color color;
}

public enum PrimitiveType
{
    Cube
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf = true;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.scene.Add(this);
    }

    public Transform transform => GetComponent<Transform>();

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) =>
        Engine.scene.Where(o => o.activeSelf && o.tag == tag).ToArray();

    /// <summary>
    /// Only a renderer with no material is added, so reading its material before one is set throws
    /// here; Unity also adds a mesh filter, a box collider and a default material.
    /// </summary>
    public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString()).AddComponent<MeshRenderer>().gameObject;

    // Its own copy of every component and child, in the scene.
    internal GameObject Copy(string copyName)
    {
        var copy = new GameObject(copyName) { tag = tag, activeSelf = activeSelf };
        copy.components = components.ConvertAll(component => (Component)component.Clone());
        copy.components.ForEach(component => component.gameObject = copy);
        copy.transform.children = new();
        transform.children.ForEach(child => child.gameObject.Copy(child.gameObject.name).transform.SetParent(copy.transform));
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position, eulerAngles, localScale = new(1, 1, 1);
    public Transform parent;
    internal List<Transform> children = new();

    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform parent)
    {
        this.parent = parent;
        parent.children.Add(this);
    }

    public void Translate(Vector3 translation)
    {
        var turned = System.Numerics.Vector3.Transform(new(translation.x, translation.y, translation.z),
            System.Numerics.Quaternion.CreateFromYawPitchRoll(eulerAngles.y * MathF.PI / 180, eulerAngles.x * MathF.PI / 180, 0));
        position += new Vector3(turned.X, turned.Y, turned.Z);
    }

    public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);
}

public class MeshRenderer : Component
{
    Material shared, own;

    // Reading gives the renderer its own copy of the material set last.
    public Material material
    {
        get => own ??= (Material)shared.Clone();
        set => (shared, own) = (value, null);
    }
}

public class Rigidbody : Component
{
    public bool useGravity = true;
}

public class TextMesh : Component
{
    public string text;
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine, this);

    public void StopAllCoroutines() => Engine.coroutines.RemoveAll(coroutine => coroutine.owner == this);

    public static void print(object message) => Console.WriteLine(message);
}

public class WaitForSeconds
{
    public float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public enum KeyCode
{
    W, A, S, D, Q, E, Space, LeftControl
}

public static class Input
{
    public static HashSet<KeyCode> held = new(), released = new();
    public static Dictionary<string, float> axes = new();

    public static bool GetKey(KeyCode key) => held.Contains(key);

    public static bool GetKeyUp(KeyCode key) => released.Contains(key);

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

// The engine's part: the scene, its clock and the frame loop.
public static class Engine
{
    public static List<GameObject> scene = new();
    static float time;
    static HashSet<MonoBehaviour> started = new();
    internal static List<(IEnumerator routine, float wake, MonoBehaviour owner)> coroutines = new();

    public static void NewScene()
    {
        scene.Clear();
        started.Clear();
        coroutines.Clear();
        time = 0;
    }

    public static void Frame(float seconds)
    {
        var behaviours = scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        foreach (var behaviour in behaviours.Where(started.Add))
        {
            Call(behaviour, "Start");
        }
        behaviours.ForEach(behaviour => Call(behaviour, "Update"));
        // Coroutines of inactive or destroyed objects keep running here, unlike Unity, which stops
        // them.
        var due = coroutines.FindAll(coroutine => time >= coroutine.wake);
        coroutines.RemoveAll(due.Contains);
        due.ForEach(coroutine => Resume(coroutine.routine, coroutine.owner));
        time += seconds;
        Input.held.Clear();
        Input.released.Clear();
        Input.axes.Clear();
    }

    internal static void Resume(IEnumerator routine, MonoBehaviour owner)
    {
        if (routine.MoveNext())
        {
            coroutines.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), owner));
        }
    }

    static void Call(MonoBehaviour behaviour, string method) =>
        behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
}
