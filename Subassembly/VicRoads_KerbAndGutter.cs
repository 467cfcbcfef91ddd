/*
 * Makes sure a compiled proxy library exists beside the running assembly and is no older than a
 * template beside the host executable. If either check fails, it fills the template's placeholders
 * with fixed values and compiles it with the C# code provider. It then loads the library, caches
 * four public methods of one named type by name, and creates a single shared instance. Each
 * instance method forwards to the matching cached method on that shared object. All state is
 * static and set once, so a failure in the static constructor leaves the type unusable.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace Subassembly
{
    class VicRoads_KerbAndGutter
    {
        private static object _subassemblyProxy;
        private static MethodInfo _DrawMethod;
        private static MethodInfo _GetLogicalNamesMethod;
        private static MethodInfo _GetInputParametersMethod;
        private static MethodInfo _GetOutputParametersMethod;

        static VicRoads_KerbAndGutter()
        {
            _subassemblyProxy = null;
            _DrawMethod = null;
            _GetLogicalNamesMethod = null;
            _GetInputParametersMethod = null;
            _GetOutputParametersMethod = null;

            string dirName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string dllFilePath = Path.Combine(dirName, "7c3caf43f23d4e5abcae91a2a34b6539_Proxy.dll");

            string templateDir = Path.GetDirectoryName(Application.ExecutablePath);
            string templateFilePath = Path.Combine(templateDir, "ProxyDllTemplate.tpl");

            bool shouldBuildProxy = false;
            if (!File.Exists(dllFilePath))
                shouldBuildProxy = true;
            else
            {
                // With a library present but no template, nothing is rebuilt and the existing
                // library is loaded.
                if (File.Exists(templateFilePath))
                {
                    DateTime lastProxyModified = File.GetLastWriteTime(dllFilePath);
                    DateTime lastTemplateModified = File.GetLastWriteTime(templateFilePath);
                    // Rebuilds only when the library is strictly older than the template; equal
                    // timestamps keep the existing library.
                    if (lastProxyModified < lastTemplateModified)
                        shouldBuildProxy = true;
                }
            }

            if (shouldBuildProxy)
            {
                string code = File.ReadAllText(templateFilePath);
                code = code.Replace("%SubassemblyClassName_Proxy%", "VicRoads_KerbAndGutter");
                code = code.Replace("%XamlFileName_Proxy%", "7c3caf43f23d4e5abcae91a2a34b6539");
                code = code.Replace("%Version_Proxy%", "12.0.842.0");
                string formsAssembly = "System.Windows.Forms.dll";
                string csharpAssembly = "Microsoft.CSharp.dll";
                string systemAssembly = "System.dll";
                string[] referenceAssembliesPath = new string[] { formsAssembly, csharpAssembly, systemAssembly };

                // Removes the old library before the compiler writes a new one to the same path.
                if (File.Exists(dllFilePath))
                    File.Delete(dllFilePath);

                CompileCodes(code, referenceAssembliesPath, dllFilePath);
            }
            // Runs whether or not a rebuild happened, so the cached methods always come from the
            // library now on disk.
            InitializeMethods(dllFilePath);
        }

        private static void InitializeMethods(string dllFile)
        {
            try
            {
                // Any load, lookup or construction failure is thrown on out of the static
                // constructor, with its cause.
                var refAssembly = Assembly.LoadFrom(dllFile);
                // Passing true makes a missing type throw instead of returning null.
                var subType = refAssembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.VicRoads_KerbAndGutter", true);

                // A missing public method yields null here and only fails when its forwarder is
                // called; an overloaded name throws at this point.
                _DrawMethod = subType.GetMethod("Draw");
                _GetLogicalNamesMethod = subType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = subType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = subType.GetMethod("GetOutputParameters");

                // Needs a public parameterless constructor; this one object serves every caller.
                _subassemblyProxy = Activator.CreateInstance(subType);
            }
            catch (Exception)
            { throw; }
        }

        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The last argument asks for debug information with the library written to disk.
            CompilerParameters cp = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
            // Builds a library, not an executable.
            cp.GenerateExecutable = false;
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerResults cr = provider.CompileAssemblyFromSource(cp, new string[] { sourceCodes });

                // Check results
                if (cr.Errors.HasErrors)
                {
                    // Each compiler error is converted to text and joined with newlines, appended
                    // directly after the fixed message.
                    throw new ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<CompilerError>(cr.Errors)));
                }
            }
        }


        public void Draw()
        {
            // No arguments are passed, so the target must take none; its return value is
            // discarded, and exceptions it throws arrive wrapped in TargetInvocationException.
            _DrawMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetLogicalNames()
        {
            // Forwards to the cached method on the shared object, discarding any result.
            _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetOutputParameters()
        {
            // Same forwarding pattern, with no arguments.
            _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetInputParameters()
        {
            // Same forwarding pattern, with no arguments.
            _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
        }
    }
}
