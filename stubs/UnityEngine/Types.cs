// Stand-in for the Unity engine: values, randomness, input, sound and log as the game's scripts use them; sound and log go to the console.
using System.Collections.Generic;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 right => new Vector3(1, 0, 0);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);
}

public static class Random
{
    static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);

    public static float value => random.Next(16777217) / 16777216f;
    public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
    public static float Range(float min, float max) => min + (max - min) * value;
}

public static class Input
{
    static Dictionary<string, float> axes = new Dictionary<string, float>();

    /// <summary>
    /// An axis keeps its last set value until it is changed, while Unity's Mouse X reports only the
    /// current frame's movement.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static void SetAxis(string axisName, float value) => axes[axisName] = value;
}

public static class Time
{
    public static float deltaTime;
}

public static class Debug
{
    public static void Log(object message) => System.Console.WriteLine(message);
}

public class AnimationCurve
{
    float timeStart, valueStart, timeEnd, valueEnd;

    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
        return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
    }

    public float Evaluate(float time)
    {
        return valueStart + (valueEnd - valueStart) * System.Math.Clamp((time - timeStart) / (timeEnd - timeStart), 0, 1);
    }
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class SerializeField : System.Attribute { }
public class HideInInspector : System.Attribute { }

public class RangeAttribute : System.Attribute
{
    public RangeAttribute(float min, float max) { }
}

public class Sprite : Object { }

public class AudioClip : Object
{
    public float length;
}

public class AudioSource : Component
{
    public AudioClip clip;
    double end;

    public bool isPlaying => Engine.time < end;

    public void Play() => PlayOneShot(clip);
    public void Stop() => end = 0;

    public void PlayOneShot(AudioClip clip)
    {
        end = System.Math.Max(end, Engine.time + clip.length);
        System.Console.WriteLine("sound: " + clip.name);
    }
}

public class Collider : Component { }

public class Collider2D : Component
{
    public float width = 1, height = 1;
}
