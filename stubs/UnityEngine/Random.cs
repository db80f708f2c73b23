// Stand-in for UnityEngine.Random (Unity engine maths)
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int _seed = Environment.TickCount;
        static System.Random _rng = new System.Random(_seed);

        public static int seed
        {
            get { return _seed; }
            // The numbers come from System.Random, so a given seed gives a different sequence here
            // than in Unity, which uses its own generator.
            set { _seed = value; _rng = new System.Random(value); }
        }

        // 0..1, both ends included.
        static float Value01() => (float)(_rng.Next() / (double)(int.MaxValue - 1));

        public static float Range(float min, float max) => min + (max - min) * Value01();

        // The maximum is excluded; when max < min the result lies in (max, min].
        public static int Range(int min, int max)
        {
            long span = (long)max - min;
            return span == 0 ? min : (int)(min + (long)(_rng.NextDouble() * span));
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = insideUnitSphere;
                    float sqr = v.sqrMagnitude;
                    if (sqr > 1E-06f) return v / (float)Math.Sqrt(sqr);
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
