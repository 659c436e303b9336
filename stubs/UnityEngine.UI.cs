// A stand-in for the Unity engine's UI: the member that src/ calls.
namespace UnityEngine.UI;

public class InputField : Component
{
    public string text;
}
