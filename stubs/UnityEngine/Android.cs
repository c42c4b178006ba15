// Stands in for the Unity engine: Android's Java bridge. No Java runs; each construction and
// call is recorded (class, method, arguments) so that what the game asked Android to do can be
// checked.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A Java object.
    /// </summary>
    public class AndroidJavaObject
    {
        /// <summary>
        /// (stand-in) Each construction (Method "new") and call, in order.
        /// </summary>
        public static List<Record> Calls { get; } = new List<Record>();

        /// <summary>
        /// Constructs a Java object of class className with args.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            ClassName = className;
            Calls.Add(new Record(className, "new", args));
        }

        /// <summary>
        /// Stands for a Java class, or for an object that Java itself made; not recorded.
        /// </summary>
        private protected AndroidJavaObject()
        {
        }

        /// <summary>
        /// (stand-in) The Java class of this object.
        /// </summary>
        public string ClassName { get; private protected set; }

        /// <summary>
        /// Reads a static field: a string is "class.field"; an object is one of class
        /// "class.field".
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>(ClassName + "." + fieldName);
        }

        /// <summary>
        /// Calls a method that returns a value; an object returned is of this object's class.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Calls.Add(new Record(ClassName, methodName, args));
            return Answer<T>(ClassName);
        }

        /// <summary>
        /// Calls a static method that returns a value; an object returned is of this class.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Calls.Add(new Record(ClassName, methodName, args));
            return Answer<T>(ClassName);
        }

        /// <summary>
        /// Calls a method that returns nothing.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            Calls.Add(new Record(ClassName, methodName, args));
        }

        /// <summary>
        /// What Java hands back: a string or an object named by name, else the type's default.
        /// </summary>
        private static T Answer<T>(string name)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)name;
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject { ClassName = name };
            }
            return default;
        }

        /// <summary>
        /// (stand-in) One construction or call.
        /// </summary>
        public record Record(string ClassName, string Method, object[] Args);
    }

    /// <summary>
    /// A Java class, for its static fields and methods.
    /// </summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            ClassName = className;
        }
    }
}
