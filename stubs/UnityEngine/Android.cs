// Stands in for Unity's engine: AndroidJavaClass / AndroidJavaObject. There is no Java here: every call is logged and
// answers its type's default (an AndroidJavaObject asked for is another stand-in, so that calls on it go on).
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        private readonly string name;

        public AndroidJavaObject(string className, params object[] args) { name = className; }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Log(methodName, args);
            return Default<ReturnType>(name + "." + methodName + "()");
        }

        public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }

        /// <summary>
        /// Nothing is released here, whereas Unity's Dispose frees the Java object it refers to.
        /// </summary>
        public void Dispose() { }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Debug.Log("AndroidJava: " + name + "." + fieldName);
            return Default<FieldType>(name + "." + fieldName);
        }

        private void Log(string methodName, object[] args)
        {
            Debug.Log("AndroidJava: " + name + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        private static T Default<T>(string what)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(what);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
