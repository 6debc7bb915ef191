// Stand-in for UnityEngine.AndroidJavaClass (Unity engine, Android JNI bridge): the Java class name
// resolves to the C# class of that full name in any loaded (or referenced) assembly, and static
// calls go to its static methods by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        private readonly Type m_Type;

        public AndroidJavaClass(string className)
        {
            m_Type = FindType(className);
            if (m_Type == null)
            {
                // Throws a plain Exception that names the class, where Unity throws an
                // AndroidJavaException.
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            }
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            object result = Invoke(methodName, args);
            if (result == null || result is ReturnType)
            {
                return (ReturnType)result;
            }
            return (ReturnType)Convert.ChangeType(result, typeof(ReturnType));
        }

        private object Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            foreach (MethodInfo m in m_Type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
            {
                ParameterInfo[] ps = m.GetParameters();
                // A method is chosen by name, argument count and the runtime type of each
                // argument, and the first one that fits is taken; Unity instead picks the Java
                // method by a JNI signature built from the argument types.
                if (m.Name != methodName || ps.Length != args.Length)
                {
                    continue;
                }
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                {
                    fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                }
                if (fits)
                {
                    try
                    {
                        return m.Invoke(null, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                }
            }
            throw new Exception("java.lang.NoSuchMethodError: no static method " + methodName + " in " + m_Type.FullName);
        }

        private static Type FindType(string className)
        {
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                Assembly asm = queue.Dequeue();
                if (!seen.Add(asm.FullName))
                {
                    continue;
                }
                Type type = asm.GetType(className);
                if (type != null)
                {
                    return type;
                }
                foreach (AssemblyName reference in asm.GetReferencedAssemblies().Where(r => !seen.Contains(r.FullName)))
                {
                    try
                    {
                        queue.Enqueue(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return null;
        }
    }
}
