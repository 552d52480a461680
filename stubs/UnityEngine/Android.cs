// Stand-in for Unity's JNI bridge: a Java class name is looked up as the C# class of that full name (stubs/Android) and called by reflection.
using System;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal object instance;
        internal Type type;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = JavaClass(className);
            instance = Activator.CreateInstance(type, Unwrap(args));
        }

        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        public void Call(string methodName, params object[] args) { Invoke(instance, methodName, args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Wrap<ReturnType>(Invoke(instance, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Wrap<FieldType>(type.GetField(fieldName).GetValue(null));
        }

        /// <summary>
        /// Dispose releases nothing in this stub, while Unity's frees the JNI reference it holds on
        /// the Java object.
        /// </summary>
        public void Dispose() { }

        object Invoke(object target, string methodName, object[] args)
        {
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in type.GetMethods(flags))
                if (m.Name == methodName && m.GetParameters().Length == args.Length) return m.Invoke(target, Unwrap(args));
            // Unity throws when no Java method matches; this stub only prints a line and returns
            // null.
            Debug.Log("java: no method " + type.FullName + "." + methodName);
            return null;
        }

        static T Wrap<T>(object value)
        {
            if (value != null && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value.GetType(), value);
            return (T)value;
        }

        static object[] Unwrap(object[] args)
        {
            var plain = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                var java = args[i] as AndroidJavaObject;
                plain[i] = java != null ? java.instance : args[i];
            }
            return plain;
        }

        internal static Type JavaClass(string className)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className);
                if (t != null) return t;
            }
            throw new Exception("java: no class " + className);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaClass(className), null) { }
    }
}
