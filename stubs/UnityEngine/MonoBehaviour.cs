// Stand-in for the Unity engine's MonoBehaviour: a game script with coroutines and invokes.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.Method(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return Coroutines.Start(this, (IEnumerator)m.Invoke(this, args), methodName);
        }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.root == routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.method == methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Coroutines.Start(this, Invoker(methodName, time, repeatRate), "invoke:" + methodName); }
        public void CancelInvoke() { Coroutines.Stop(this, c => c.method != null && c.method.StartsWith("invoke:")); }
        public void CancelInvoke(string methodName) { Coroutines.Stop(this, c => c.method == "invoke:" + methodName); }
        public bool IsInvoking(string methodName) { return Coroutines.Any(this, "invoke:" + methodName); }
        IEnumerator Invoker(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            do
            {
                Engine.Call(this, methodName, null);
                if (repeatRate >= 0) yield return new WaitForSeconds(repeatRate);
            } while (repeatRate >= 0);
        }
    }
}
