// Stand-in for Unity's engine (UnityEngine): the value types and maths — vectors, colours, Mathf, Random.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }

        public static Vector2 one
        {
            get { return new Vector2(1, 1); }
        }

        // Both directions, as in Unity: z is dropped, or 0.
        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override string ToString()
        {
            return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ")";
        }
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

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        public override string ToString()
        {
            return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ", " + z.ToString("0.00") + ")";
        }
    }

    // Rotations are not modelled; only identity is asked for.
    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity
        {
            get { return new Quaternion { w = 1 }; }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1); }
        }

        public static Color red
        {
            get { return new Color(1, 0, 0); }
        }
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

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return System.Math.Abs(f);
        }

        // Halves go to the even number, as in Unity.
        public static int RoundToInt(float f)
        {
            return (int)System.Math.Round(f);
        }
    }

    public static class Random
    {
        private static System.Random rng = new System.Random();

        // The top is excluded; an empty range gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble is below 1, so maxInclusive itself is never returned, unlike Unity, where
            // the top of the range is included.
            return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        }

        public static float value
        {
            // Never 1.0 here, though Unity's value can be 1.0.
            get { return (float)rng.NextDouble(); }
        }
    }
}
