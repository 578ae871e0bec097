// Stand-in for the touch-controls package's ETCInput: reads an axis or button by name. The host's
// input (Engine.SetAxis / Engine.SetButton, through UnityEngine.Input) stands for the touches; a
// name is 0/false while a registered control that owns it has the axis or itself switched off.
using System.Collections.Generic;
using UnityEngine;

public class ETCInput : MonoBehaviour
{
	static readonly List<ETCBase> controls = new List<ETCBase>();

	internal static void Register(ETCBase control) { if (!controls.Contains(control)) controls.Add(control); }
	internal static void Unregister(ETCBase control) { controls.Remove(control); }

	static bool Open(string axisName)
	{
		controls.RemoveAll(c => c == null);
		foreach (ETCBase c in controls)
			foreach (ETCAxis a in c.axes)
				if (a != null && a.name == axisName && (!a.enable || !c.activated)) return false;
		return true;
	}

	public static float GetAxis(string axisName) { return Open(axisName) ? Input.GetAxis(axisName) : 0f; }
	public static bool GetButton(string buttonName) { return Open(buttonName) && Input.GetButton(buttonName); }
	public static bool GetButtonDown(string buttonName) { return Open(buttonName) && Input.GetButtonDown(buttonName); }
	public static bool GetButtonUp(string buttonName) { return Open(buttonName) && Input.GetButtonUp(buttonName); }
}
