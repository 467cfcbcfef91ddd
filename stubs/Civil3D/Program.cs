// Stand-in for Civil 3D, the host program: it loads the plug-in and runs a command or a
// subassembly from it, as Civil 3D would. Usage: Civil3D.exe DLL MACRO [DRAWING]
using System;
using System.Reflection;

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
                Assembly plugin = Assembly.LoadFrom(args[0]);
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
