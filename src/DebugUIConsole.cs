/*
 * Gathers log lines for one frame and shows them in a UI Text. Log appends to a StringBuilder on
 * the singleton instance, and each Update copies that buffer into the Text and starts a new, empty
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

[RequireComponent(typeof(Text))]
public class DebugUIConsole : MonoBehaviourSingleton<DebugUIConsole> {
    protected Text text;

    private StringBuilder sb;

    protected virtual void Awake() {
    	text = GetComponent<Text>();
    }
    void Update() {
    	Draw();
    }

    void Draw() {
        if (text == null) {
            return;
        }
        if (sb == null) {
            sb = new StringBuilder(string.Empty);
        }
        text.text = sb.ToString();
        // Because the buffer is replaced here, lines logged after this Update show up on the next
        // frame. A line that is not logged again disappears after one frame.
        sb = new StringBuilder(string.Empty);

    }

    public static void Log(object message) {
        Log("{0}", message);
    }
    public static void Log(string message, params object[] args) {
        if (instance == null) {
            return;
        }
        if (instance.sb == null) {
            instance.sb = new StringBuilder(string.Empty);
        }
        // With no args the message is appended as it is, so any braces in it are not read as
        // format items.
        if (args.Length > 0) {
            instance.sb.AppendLine(string.Format(message, args));
        } else {
            instance.sb.AppendLine(message);
        }
    }
}
