// Stand-in for UnityEngine's small value types and static services (Vector2, Vector3, Quaternion,
// Color32, Mathf, Random, Time, Application, Resources, WaitForSeconds): only what the scripts call.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float a_x, float a_y) { x = a_x; y = a_y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float a_x, float a_y, float a_z) { x = a_x; y = a_y; z = a_z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float a_x, float a_y, float a_z, float a_w) { x = a_x; y = a_y; z = a_z; w = a_w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion AngleAxis(float a_angle, Vector3 a_axis)
        {
            double half = a_angle * Math.PI / 360.0;
            double length = Math.Sqrt(a_axis.x * a_axis.x + a_axis.y * a_axis.y + a_axis.z * a_axis.z);
            float s = length > 0 ? (float)(Math.Sin(half) / length) : 0.0f;
            return new Quaternion(a_axis.x * s, a_axis.y * s, a_axis.z * s, (float)Math.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte a_r, byte a_g, byte a_b, byte a_a) { r = a_r; g = a_g; b = a_b; a = a_a; }
    }

    public static class Mathf
    {
        public static float Clamp(float a_value, float a_min, float a_max)
        {
            return a_value < a_min ? a_min : a_value > a_max ? a_max : a_value;
        }
    }

    public static class Random
    {
        static readonly System.Random s_random = new System.Random();

        /// <summary>An int from a_min (inclusive) to a_max (exclusive), as Unity's int overload.</summary>
        public static int Range(int a_min, int a_max) { return s_random.Next(a_min, a_max); }
    }

    public static class Time
    {
        /// <summary>Each frame moves time on by this fixed step, so nothing waits on the wall clock.</summary>
        public const float deltaTime = 0.02f;
        public static float time { get; internal set; }
        internal static int frameCount;
    }

    public static class Application
    {
        internal static bool s_quitRequested;

        /// <summary>The folder that holds Resources/: the folder of the built assemblies.</summary>
        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }

        public static void Quit() { s_quitRequested = true; }
    }

    public static class Resources
    {
        /// <summary>Loads an image under dataPath/Resources as a Texture2D, or null when there is none.</summary>
        public static Object Load(string a_path)
        {
            foreach (var ext in new[] { ".jpg", ".png", ".tga", ".bmp" })
            {
                string file = Path.Combine(Application.dataPath, "Resources", a_path + ext);
                if (File.Exists(file))
                {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file));
                    return tex;
                }
            }
            return null;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float a_seconds) { m_seconds = a_seconds; }
    }
}
