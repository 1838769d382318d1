// Stand-in of the Unity engine: JsonUtility (serialized fields of plain classes, through LitJson) and AndroidJavaObject (reaches the C# class of the same full name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using LitJson;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var w = new JsonWriter();
            Write(w, obj);
            return w.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            return (T)Read(JsonMapper.ToObject(json), typeof(T));
        }

        // public fields and [SerializeField] ones, not [NonSerialized], as Unity's serializer takes them
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            // Unity only serializes a field of a custom class type when that class is marked
            // [Serializable]. This stub writes and reads such fields either way.
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly);
        }

        static void Write(JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.Write((string)null); break;
                case string s: w.Write(s); break;
                case bool b: w.Write(b); break;
                case Enum e: w.Write(Convert.ToInt64(e)); break;
                case float f: w.Write(double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); break;
                case double d: w.Write(d); break;
                case ulong u: w.Write(u); break;
                case IConvertible c when v.GetType().IsPrimitive: w.Write(Convert.ToInt64(c)); break;
                // A list or array passed at top level becomes a JSON array here, where Unity's
                // ToJson gives an empty object.
                case IList list:
                    w.WriteArrayStart();
                    foreach (object o in list) Write(w, o);
                    w.WriteArrayEnd();
                    break;
                default:
                    w.WriteObjectStart();
                    foreach (FieldInfo f in Fields(v.GetType())) { w.WritePropertyName(f.Name); Write(w, f.GetValue(v)); }
                    w.WriteObjectEnd();
                    break;
            }
        }

        static object Read(JsonData d, Type t)
        {
            if (d == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (d.IsObject)
            {
                object obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in Fields(t))
                    if (d.ContainsKey(f.Name)) f.SetValue(obj, Read(d[f.Name], f.FieldType));
                return obj;
            }
            if (d.IsArray)
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                for (int i = 0; i < d.Count; i++) list.Add(Read(d[i], et));
                if (!t.IsArray) return list;
                Array a = Array.CreateInstance(et, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            object raw = d.IsString ? (string)d : d.IsBoolean ? (bool)d : d.IsInt ? (int)d : d.IsLong ? (long)d : (object)(double)d;
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(raw, CultureInfo.InvariantCulture));
            return Convert.ChangeType(raw, t, CultureInfo.InvariantCulture);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly Type m_Type;

        /// <summary>
        /// This looks up a loaded C# type with that full name instead of a Java class, and it
        /// ignores args. On failure it throws a plain Exception, not AndroidJavaException.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_Type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
        public void Dispose() { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return (ReturnType)Invoke(methodName, args); }

        object Invoke(string methodName, object[] args)
        {
            // The method is picked by name and argument count only, not by argument types.
            MethodInfo m = m_Type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
                ?? throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            return m.Invoke(null, args);
        }
    }
}
