// Stand-in for the Unity engine's AndroidJavaObject (UnityEngine): there is no Java here, so calls do
// nothing and answer default values (an object answer is another such stand-in, so chained calls work).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public string className { get; private set; }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answer<T>(methodName);
        }

        public T Get<T>(string fieldName)
        {
            return Answer<T>(fieldName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>(fieldName);
        }

        private T Answer<T>(string memberName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(className + "." + memberName);
            }
            return default(T);
        }

        public void Dispose()
        {
        }
    }
}
