// Stand-in for the Unity engine's UI: a Text and an Image hold what they are given; the start prints them.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class Image : Component
{
    public Sprite sprite;
    /// <summary>
    /// Starts transparent here; Unity's default is white.
    /// </summary>
    public Color color;
}
