// A stand-in for the Unity engine, not Unity.
namespace UnityEngine.UI;

public class Slider : Component
{
    public float value;
}
