/*
 * Finds plugin types by loading every .dll in a "plugins" folder under the application base
 * directory into the current AppDomain, then scanning all loaded assemblies by reflection. Load
 * must run before Get or GetWithEmptyConstructor for plugin types to be found, because the queries
 * only see assemblies already loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Dratanor.PluginFramework
{
    public class PluginManager
    {
        private readonly List<string> _pluginDirectories = new List<string>();
        public PluginManager()
        {
            _pluginDirectories.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "plugins"));
        }

        private static IEnumerable<Type> GetTypesSafe(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch(ReflectionTypeLoadException)
            {
                // An assembly with any type that fails to load contributes no types at all, not a
                // partial set.
                return Enumerable.Empty<Type>();
            }
        }

        public IEnumerable<Type> Get<T>()
        {
            // Deferred query: it sees the assemblies loaded when the result is enumerated and
            // yields only top-level public, concrete, closed types assignable to T.
            return AppDomain.CurrentDomain.
                GetAssemblies().
                SelectMany(assembly => GetTypesSafe(assembly), (assembly, type) => new { assembly, type }).
                Where(x => x.type.IsPublic).
                Where(x => typeof(T).IsAssignableFrom(x.type)).
                Where(x => !x.type.IsAbstract).
                Where(x => !x.type.IsGenericTypeDefinition).
                Select(x => x.type);
        }

        public IEnumerable<Type> GetWithEmptyConstructor<T>()
        {
            // Keeps types with a public parameterless constructor.
            return Get<T>().Where(x => x.GetConstructor(Type.EmptyTypes) != null);
        }

        public void LoadPlugin(string path)
        {
            try
            {
                Assembly.LoadFrom(path);
            }
            catch (Exception ex)
            {
                throw new FileLoadException("Could not load plugin", ex);
            }
        }

        public void Load()
        {
            foreach (var pluginDirectory in _pluginDirectories)
            {
                DirectoryInfo files = new DirectoryInfo(pluginDirectory);
                // A missing plugins folder is skipped without error.
                if (files.Exists)
                {
                    foreach (var file in files.GetFiles("*.dll"))
                    {
                        // The first file that fails to load throws and stops the remaining files.
                        LoadPlugin(file.FullName);
                    }
                }
            }
        }

    }
}
