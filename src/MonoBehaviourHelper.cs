/*
 * Starts CommonHelper.SetTimeout for action as a coroutine owned by mb, so it ends when mb's
 * object is destroyed.
 */
using System;

using UnityEngine;

public static class MonoBehaviourHelper
{
    public static void SetTimeout(this MonoBehaviour mb, Action action, float time)
    {
        mb.StartCoroutine(CommonHelper.SetTimeout(action, time));
    }
}
