/*
 * Wraps Unity's Debug logging and Gizmos drawing behind one static API. The Log, LogWarning and
 * LogError overloads print only when isDebugging is true. The getter hard-codes false, so they
 * print nothing, while LogUI always forwards to DebugUIConsole. The Draw methods set Gizmos.color
 * when a color is given, then draw directly or through GizmosHelper. They must therefore be called
 * where Gizmos drawing is allowed, such as OnDrawGizmos.
 */
using UnityEngine;

public static class Debugger {

    /// <summary>
    /// GooglePlayGamesServicesWrapper also reads this flag to set the Play Games plugin's debug
    /// logging.
    /// </summary>
    public static bool isDebugging {
        get {
            return false;
        }
    }
    //Debug.Log
    public static void Log(object message) {
        if (isDebugging) {
            // The prefix separates these entries from plain Debug.Log output.
            Debug.Log("DEBUGGER :: " + message);
        }
    }
    public static void Log(string message, params object[] args) {
        if (isDebugging) {
            Debug.LogFormat("DEBUGGER :: " + message, args);
        }
    }
    public static void LogUI(object message) {
        // Formatting through "{0}" keeps braces in the message text from being read as format
        // items.
        DebugUIConsole.Log("{0}", message.ToString());
    }
    public static void LogUI(string message, params object[] args) {
        DebugUIConsole.Log(message, args);
    }
    //Debug.LogWarning
    public static void LogWarning(object message) {
        if (isDebugging) {
            Debug.LogWarning(message);
        }
    }
    public static void LogWarning(string message, params object[] args) {
        if (isDebugging) {
            Debug.LogWarningFormat(message, args);
        }
    }
    //Debug.LogError
    public static void LogError(object message) {
        if (isDebugging) {
            Debug.LogError(message);
        }
    }
    public static void LogError(string message, params object[] args) {
        if (isDebugging) {
            Debug.LogErrorFormat(message, args);
        }
    }
    //Debug.Break
    public static void Break() {
        // Pauses the editor. Unlike the logging methods, the Break overloads are not gated by
        // isDebugging.
        Debug.Break();
    }
    public static void Break (object message) {
        // The warning only prints when isDebugging is true, but the pause always happens.
        LogWarning(message);
        Debug.Break();
    }
    public static void Break (string message, params object[] args) {
        LogWarning(message, args);
        Debug.Break();
    }

    //DrawLine
    public static Color color {
        // These overloads change the shared Gizmos color and never restore it, so later gizmo
        // draws keep the last color set here.
        get {
            return Gizmos.color;
        }
        set {
            Gizmos.color = value;
        }
    }

    public static void DrawLine(Vector3 from, Vector3 to) {
        Gizmos.DrawLine(from, to);
    }
    public static void DrawLine(Vector3 from, Vector3 to, Color color) {
        Debugger.color = color;
        Gizmos.DrawLine(from, to);
    }

    public static void DrawWireSphere(Vector3 center, float radius) {
        Gizmos.DrawWireSphere(center, radius);
    }
    public static void DrawWireSphere(Vector3 center, float radius, Color color) {
        Debugger.color = color;
        Gizmos.DrawWireSphere(center, radius);
    }
    public static void DrawSphere(Vector3 center, float radius, Color color) {
        Debugger.color = color;
        Gizmos.DrawSphere(center, radius);
    }
    public static void DrawWireCube(Vector3 center, Vector3 size, Quaternion rotation) {
        // Builds a matrix that scales a unit cube by size, rotates it and moves it to center.
        // Drawing the unit cube at the origin under this matrix yields a rotated box, which
        // Gizmos.DrawWireCube cannot draw by itself. For example, size (2,1,1) makes the box 2
        // units long along its rotated X axis.
        var cubeTransform = Matrix4x4.TRS(center, rotation, size);
        var oldGizmosMatrix = Gizmos.matrix;
         
        // Multiplying instead of assigning keeps any matrix the caller already set in effect.
        Gizmos.matrix *= cubeTransform;
         
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
         
        // Restored so that later gizmo calls are not drawn in the cube's space.
        Gizmos.matrix = oldGizmosMatrix;
    }
    public static void DrawWireCube(Vector3 center, Vector3 size, Quaternion rotation, Color color) {
        Debugger.color = color;
        // Sets the color first, then the three-argument overload draws the box.
        DrawWireCube(center, size, rotation);
    }

    /// <summary>
    /// Circle, label, arrow cap and arc drawing are delegated to GizmosHelper. The color overloads
    /// set Gizmos.color before each call.
    /// </summary>
    public static void DrawCircle(Vector3 center, float radius) {
        GizmosHelper.DrawCircle(center, radius);
    }
    public static void DrawCircle(Vector3 center, float radius, Color color) {
        Debugger.color = color;
        GizmosHelper.DrawCircle(center, radius);
    }
    public static void DrawCircle(Vector3 center, Vector3 normal, float radius) {
        GizmosHelper.DrawCircle(center, normal, radius);
    }
    public static void DrawLabel(Vector3 position, string text) {
        GizmosHelper.DrawLabel(position, text);
    }
    public static void DrawLabel(Vector3 position, string text, Color color) {
        Debugger.color = color;
        GizmosHelper.DrawLabel(position, text);
    }
    public static void DrawArrowCap(Vector3 position, Vector3 direction, float capSize) {
        GizmosHelper.DrawArrowCap(position, direction, capSize);
    }
    public static void DrawArrowCap(Vector3 position, Vector3 direction, float capSize, Color color) {
        Debugger.color = color;
        GizmosHelper.DrawArrowCap(position, direction, capSize);
    }
    public static void DrawWireArc(Vector3 center, Vector3 from, float angle, float radius) {
        GizmosHelper.DrawArc(center, from, angle, radius, true);
    }
    public static void DrawWireArc(Vector3 center, Vector3 from, float angle, float radius, Color color) {
        Debugger.color = color;
        GizmosHelper.DrawArc(center, from, angle, radius, true);
    }
}
