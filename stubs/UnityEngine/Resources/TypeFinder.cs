// Stand-in for Unity's script lookup (Unity engine): finds a type named in a resource file by its
// full name or simple name, across the loaded assemblies that use the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity ties a serialized component to its script through the script asset's GUID, not through
    /// a type name. This stub instead searches the loaded assemblies by full or simple name. It
    /// throws AmbiguousMatchException when a simple name fits more than one type.
    /// </summary>
    internal static class TypeFinder
    {
        static readonly Dictionary<string, Type> s_Found = new Dictionary<string, Type>();

        /// <summary>A concrete type of the base type by full or simple name (full name first); null if none.</summary>
        public static Type Find(string name, Type baseType)
        {
            string key = baseType.FullName + ":" + name;
            Type found;
            if (!s_Found.TryGetValue(key, out found))
            {
                found = Search(name, baseType);
                if (found == null)
                {
                    LoadReferencedAssemblies();
                    found = Search(name, baseType);
                }
                if (found != null)
                {
                    s_Found[key] = found;
                }
            }
            return found;
        }

        static Type Search(string name, Type baseType)
        {
            List<Type> hits = EngineAssemblies().SelectMany(Types)
                .Where(t => (t.FullName == name || t.Name == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                .ToList();
            Type full = hits.FirstOrDefault(t => t.FullName == name);
            if (full != null || hits.Count <= 1)
            {
                return full ?? hits.FirstOrDefault();
            }
            throw new AmbiguousMatchException(name + " names " + string.Join(", ", hits.Select(t => t.FullName)) + ": use the full name");
        }

        static IEnumerable<Assembly> EngineAssemblies()
        {
            Assembly engine = typeof(Object).Assembly;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && (a == engine || a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name)));
        }

        static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>Loads the assemblies that the engine's users reference and .NET has not loaded yet.</summary>
        static void LoadReferencedAssemblies()
        {
            bool loadedAny = true;
            while (loadedAny)
            {
                loadedAny = false;
                HashSet<string> loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
                foreach (AssemblyName reference in EngineAssemblies().SelectMany(a => a.GetReferencedAssemblies()).ToList())
                {
                    if (loaded.Add(reference.Name) && !reference.Name.StartsWith("System") && !reference.Name.StartsWith("Microsoft"))
                    {
                        try
                        {
                            Assembly.Load(reference);
                            loadedAny = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
