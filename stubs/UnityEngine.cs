// Stand-in for UnityEngine: the engine's objects, components, curves and sprites that the mod and its host call.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// A copy of the original, named as Unity names it.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // MemberwiseClone leaves the clone sharing lists and other reference fields with the
            // original, whereas Unity's Instantiate gives the clone its own copies of serialized
            // fields.
            T copy = (T)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // No Awake or OnEnable is called here, unlike Unity's CreateInstance.
            return Activator.CreateInstance<T>();
        }
    }

    public class Component : Object
    {
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Creates the component and calls its Awake, as the engine does.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public class AnimationCurve
    {
        private float timeStart;
        private float valueStart;
        private float timeEnd;
        private float valueEnd;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
        }

        /// <summary>
        /// Clamps outside the keys, as the default wrap mode does.
        /// </summary>
        public float Evaluate(float time)
        {
            if (time <= timeStart)
                return valueStart;
            if (time >= timeEnd)
                return valueEnd;
            return valueStart + (valueEnd - valueStart) * (time - timeStart) / (timeEnd - timeStart);
        }
    }

    public static class Mathf
    {
        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public static class ImageConversion
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        /// <summary>
        /// Takes a PNG's size from its header; the stand-in keeps no pixels. False for other data.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // Only PNG data loads here; Unity's LoadImage also takes JPG.
            if (data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(PngSignature))
                return false;
            tex.width = ReadInt(data, 16);
            tex.height = ReadInt(data, 20);
            return true;
        }

        private static int ReadInt(byte[] data, int offset)
        {
            return data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are dropped here, while Unity's sprite keeps them.
            return new Sprite { texture = texture };
        }
    }
}
