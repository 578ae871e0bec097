/*
 * Thin wrappers over UnityEngine.Random, plus seeding of its shared global state.
 */
using System;

using UnityEngine;

public static class RandomHelper
{
    public enum SeedType : int
    {
        None = 0,
        Ticks = 1,
        Realtime = 2
    }

    public static void Seed(SeedType seedType)
    {
        int ms = 0;
        switch (seedType)
        {
            case SeedType.Ticks:
                // Ticks is a long, and the cast keeps only its low 32 bits.
                ms = (int)DateTime.Now.Ticks;
                break;
            case SeedType.Realtime:
                // Seconds are truncated before scaling, so 2.7 s gives 2000 and any seeding within
                // the same second gives the same seed. SeedType.None leaves ms at 0, which gives a
                // fixed sequence.
                ms = ((int)Time.realtimeSinceStartup) * 1000;
                break;
        }
        UnityEngine.Random.InitState(ms);
    }

    public static float Range(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public static int Range(int min, int max)
    {
        // Unity's int Range excludes max, while the float overload includes it.
        return UnityEngine.Random.Range(min, max);
    }

    public static float Range01()
    {
        return UnityEngine.Random.Range(0, 1f);
    }

    public static Vector3 RangeVector(float x, float y, float z)
    {
        return new Vector3(UnityEngine.Random.Range(-x, x), UnityEngine.Random.Range(-y, y), UnityEngine.Random.Range(-z, z));
    }
}
