using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace TubeSystem
{
    /// <summary>
    /// Finds the assemblies the runtime can't: one already loaded under the same name in another
    /// version, else one in a sub folder of the program (plug-ins and their libraries). Created
    /// once when the program starts, it stays attached to the application domain.
    /// </summary>
    public class nqAssemblyResolver
    {
        public nqAssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.GetName().Name == name);
            if (loaded != null)
            {
                return loaded;
            }

            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string file = Directory.EnumerateFiles(baseDirectory, name + ".dll", SearchOption.AllDirectories).FirstOrDefault();
            return file == null ? null : Assembly.LoadFrom(file);
        }
    }
}
