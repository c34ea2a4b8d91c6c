using System;
using System.Reflection;
using System.Threading;

namespace TubeSystem
{
    /// <summary>
    /// Keeps a second copy of the program from running on the same machine.
    /// </summary>
    public static class nqSingleInstance
    {
        private static Mutex s_Mutex;

        /// <summary>
        /// Holds the program's machine-wide mutex until the process ends; throws when another
        /// running copy holds it.
        /// </summary>
        public static void EnsureSingleInstance()
        {
            if (s_Mutex != null)
            {
                return;
            }

            string name = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Name;
            var mutex = new Mutex(true, @"Global\" + name + ".SingleInstance", out bool createdNew);
            if (!createdNew)
            {
                mutex.Dispose();
                throw new InvalidOperationException(name + " is already running.");
            }

            s_Mutex = mutex;
        }
    }
}
