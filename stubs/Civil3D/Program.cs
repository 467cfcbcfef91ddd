// Stand-in for Civil 3D, the host program: it loads the plug-in and runs a command or a
// subassembly from it, as Civil 3D would. Usage: Civil3D.exe DLL MACRO [DRAWING]
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;

namespace Civil3D
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: Civil3D.exe DLL MACRO [DRAWING]");
                return 2;
            }
            try
            {
                // The plug-in's own dependencies are found beside it.
                string pluginDir = Path.GetDirectoryName(Path.GetFullPath(args[0]));
                AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                {
                    string file = Path.Combine(pluginDir, new AssemblyName(e.Name).Name + ".dll");
                    return File.Exists(file) ? Assembly.LoadFrom(file) : null;
                };
                Assembly plugin = Assembly.LoadFrom(args[0]);
                MethodInfo command = plugin.GetTypes().SelectMany(t => t.GetMethods())
                    .FirstOrDefault(m => string.Equals(m.GetCustomAttribute<CommandMethodAttribute>()?.GlobalName, args[1], StringComparison.OrdinalIgnoreCase));
                if (command != null)
                {
                    if (args.Length > 2)
                    {
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Open(args[2], false);
                    }
                    RunCommand(command);
                    return 0;
                }
                Type subassembly = plugin.GetType(args[1]);
                if (subassembly == null)
                {
                    Console.Error.WriteLine("Unknown command: " + args[1]);
                    return 2;
                }
                InsertSubassembly(subassembly);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return 1;
            }
        }

        /// <summary>
        /// Runs the command, then the window message loop while a window that it opened stays open.
        /// </summary>
        private static void RunCommand(MethodInfo command)
        {
            Application.ThreadException += (sender, e) => Console.Error.WriteLine(e.Exception);
            command.Invoke(command.IsStatic ? null : Activator.CreateInstance(command.DeclaringType), null);
            if (Application.OpenForms.Count > 0)
            {
                Application.Run(Application.OpenForms[0]);
            }
        }

        /// <summary>
        /// Calls the subassembly's methods in the order Civil 3D calls them when it is inserted.
        /// </summary>
        private static void InsertSubassembly(Type type)
        {
            object subassembly = Activator.CreateInstance(type, true);
            foreach (string method in new[] { "GetLogicalNames", "GetInputParameters", "GetOutputParameters", "Draw" })
            {
                type.GetMethod(method).Invoke(subassembly, null);
            }
        }
    }
}
