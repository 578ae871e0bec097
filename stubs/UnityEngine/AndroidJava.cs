// Stand-in for the Unity engine's AndroidJavaObject: no Java here, calls return defaults.
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public T Call<T>(string methodName, params object[] args) { return default(T); }

        public void Dispose() { }
    }
}
