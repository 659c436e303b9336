// Plays the Unity editor's part: lays out the scene, runs a frame a line of input, prints the scene.
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Load sets these and Frame reads them, so Load must run before the first Frame; a second Load
    /// replaces them along with the whole scene.
    /// </summary>
    static InputField speed, sensibility;
    static GameObject settings;
    static ParseAndGenerate generator;
    static CameraMovement camera;

    public static void Main()
    {
        Load();
        string line;
        for (int frame = 1; (line = Console.ReadLine()) != null; frame++)
        {
            Console.WriteLine($"frame {frame}: {Frame(line)}");
        }
        // Only root objects get a line of their own; a side square's Label child shows up as the
        // "labelled" part of its parent's line.
        Engine.scene.Where(o => o.transform.parent == null).Select(Describe).ToList().ForEach(Console.WriteLine);
    }

    public static void Load()
    {
        var side = new GameObject("Side square");
        new GameObject("Label").AddComponent<TextMesh>().transform.SetParent(side.transform);
        var prefabs = (new GameObject("Light square"), new GameObject("Dark square"), side);
        // The prefabs are assets, not scene objects.
        Engine.NewScene();
        // From here on every object is in the fresh scene; NewScene also resets the clock, the set
        // of started behaviours and the coroutines, so each test's call to Load starts clean.
        var map = new GameObject("Map").AddComponent<MapGenerator>();
        (map.square1, map.square2, map.sideSquare) = prefabs;
        settings = new GameObject("Settings");
        speed = settings.AddComponent<InputField>();
        sensibility = settings.AddComponent<InputField>();
        speed.text = sensibility.text = "1";
        camera = new GameObject("Main Camera").AddComponent<CameraMovement>();
        // Private serialized fields.
        foreach (var (field, value) in new (string, object)[] { ("movementSpeed", speed), ("mouseSensibilityInput", sensibility), ("settingsPanel", settings) })
        {
            // GetField gives null for a name that matches no field, so renaming one of these
            // fields makes this line throw.
            typeof(CameraMovement).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(camera, value);
        }
        generator = new GameObject("Generator").AddComponent<ParseAndGenerate>();
        generator.material = new Material();
    }

    // One frame of 0.1 s; tells how the scene stands after it.
    public static string Frame(string line)
    {
        // Each word is a command: mouse takes the next two words and speed or sensibility the next
        // one, so "mouse 0 30 W" is a mouse move plus a held W. A command that is missing its
        // argument runs past the array and throws.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < words.Length; i++)
        {
            switch (words[i])
            {
                case "mouse":
                    Input.axes["Mouse X"] = float.Parse(words[++i]);
                    Input.axes["Mouse Y"] = float.Parse(words[++i]);
                    break;
                case "speed":
                case "sensibility":
                    (words[i] == "speed" ? speed : sensibility).text = words[++i];
                    break;
                case "build":
                    generator.build();
                    break;
                case "finish":
                    generator.FinishBuild();
                    break;
                default:
                    // Any other word must name a KeyCode, or Enum.Parse throws; Space and
                    // LeftControl go to the released set read by GetKeyUp, and every other key
                    // goes to the held set read by GetKey.
                    var key = Enum.Parse<KeyCode>(words[i]);
                    (key is KeyCode.Space or KeyCode.LeftControl ? Input.released : Input.held).Add(key);
                    break;
            }
        }
        // Engine.Frame clears keys and axes after the behaviours run, so input lasts one frame and
        // the report below shows the state after it.
        Engine.Frame(0.1f);
        return $"camera at {Text(camera.transform.position)} turned {Text(camera.transform.eulerAngles)}, settings {(settings.activeSelf ? "shown" : "hidden")}, "
            + $"{GameObject.FindGameObjectsWithTag("Player").Length} blocks";
    }

    public static string Describe(GameObject item)
    {
        var text = $"{item.name} at {Text(item.transform.position)}";
        if (item.transform.children.FirstOrDefault()?.GetComponent<TextMesh>() is TextMesh label)
        {
            text += " labelled " + label.text;
        }
        if (item.GetComponent<Rigidbody>() is Rigidbody body)
        {
            // Reading material gives the renderer its own copy; an object with a Rigidbody but no
            // MeshRenderer would throw here.
            var color = item.GetComponent<MeshRenderer>().material.color;
            text += $" turned {Text(item.transform.eulerAngles)} sized {Text(item.transform.localScale)} coloured RGBA"
                + $"{Text(color.r, color.g, color.b, color.a)} gravity {(body.useGravity ? "on" : "off")}";
        }
        return text;
    }

    /// <summary>
    /// The params overload below rounds each number to two places and adds 0f, which turns a
    /// rounded -0 into 0, so -0.001 prints as 0; the invariant culture keeps the point a dot, so
    /// 2.0349 prints as 2.03.
    /// </summary>
    static string Text(Vector3 vector) => Text(vector.x, vector.y, vector.z);

    // At most two decimals, and no minus sign on a rounded zero.
    static string Text(params float[] numbers) =>
        $"({string.Join(", ", numbers.Select(number => (MathF.Round(number, 2) + 0f).ToString(CultureInfo.InvariantCulture)))})";
}
