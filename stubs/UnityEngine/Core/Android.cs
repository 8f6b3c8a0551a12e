// Stand-in for UnityEngine's Android bridge (AndroidJNI, AndroidJNIHelper, AndroidJavaClass, AndroidJavaObject, jvalue):
// the only chain the game walks is UnityPlayer.currentActivity.getFilesDir().getAbsolutePath(), which answers
// StandIn.Engine.DataPath, so save files land in the data folder. Other calls answer zero/null.
using System;
using System.Collections.Generic;
using StandIn;
#pragma warning disable CS8981 // jvalue is Unity's own lower-case name

namespace UnityEngine
{
    /// <summary>Handle table of the pretend Java side.</summary>
    static class JavaWorld
    {
        static readonly Dictionary<long, object> s_Handles = new Dictionary<long, object>();
        static long s_Next = 1;

        internal sealed class JClass { public string Name; }
        internal sealed class JMethod { public string Name; public string Signature; }
        internal sealed class JActivity { }
        internal sealed class JFile { public string Path; }

        internal static IntPtr Add(object o)
        {
            lock (s_Handles)
            {
                long h = s_Next++;
                s_Handles[h] = o;
                return new IntPtr(h);
            }
        }
        internal static object Get(IntPtr p)
        {
            lock (s_Handles) return s_Handles.TryGetValue(p.ToInt64(), out var o) ? o : null;
        }
    }

    [Serializable]
    public struct jvalue
    {
        public bool z;
        public sbyte b;
        public char c;
        public short s;
        public int i;
        public long j;
        public float f;
        public double d;
        public IntPtr l;
    }

    public static class AndroidJNI
    {
        public static IntPtr FindClass(string name) => JavaWorld.Add(new JavaWorld.JClass { Name = name });

        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            var target = JavaWorld.Get(obj);
            var m = JavaWorld.Get(methodID) as JavaWorld.JMethod;
            if (target is JavaWorld.JActivity && m != null && m.Name == "getFilesDir")
                return JavaWorld.Add(new JavaWorld.JFile { Path = Engine.DataPath });
            return IntPtr.Zero;
        }

        public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            var target = JavaWorld.Get(obj);
            var m = JavaWorld.Get(methodID) as JavaWorld.JMethod;
            if (target is JavaWorld.JFile f && m != null && (m.Name == "getAbsolutePath" || m.Name == "getPath"))
                return f.Path;
            return null;
        }
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
            => JavaWorld.Add(new JavaWorld.JMethod { Name = methodName, Signature = signature });
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly object m_Target;
        internal IntPtr m_Raw;

        internal AndroidJavaObject(object target) { m_Target = target; }

        public IntPtr GetRawObject()
        {
            if (m_Raw == IntPtr.Zero) m_Raw = JavaWorld.Add(m_Target);
            return m_Raw;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            // Only UnityPlayer.currentActivity, asked for as an AndroidJavaObject, is answered
            // here, with a new activity each call; any other class, field or type gives default,
            // where Unity reads the real Java static field.
            if (this is AndroidJavaClass c && c.m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity"
                && typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)new AndroidJavaObject(new JavaWorld.JActivity());
            return default;
        }

        /// <summary>
        /// Releases nothing, unlike Unity, where Dispose frees the Java object reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        internal readonly string m_ClassName;
        /// <summary>
        /// Any class name is accepted here; Unity throws when the Java class cannot be found.
        /// </summary>
        public AndroidJavaClass(string className) : base(new JavaWorld.JClass { Name = className }) { m_ClassName = className; }
    }
}
