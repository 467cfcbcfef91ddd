namespace Subassembly
{
    using System;
    using System.CodeDom.Compiler;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Microsoft.CSharp;

    internal class LinkTwoPointsOnSurface
    {
        private static object _subassemblyProxy;
        private static MethodInfo _DrawMethod;
        private static MethodInfo _GetLogicalNamesMethod;
        private static MethodInfo _GetInputParametersMethod;
        private static MethodInfo _GetOutputParametersMethod;

        /// <summary>
        /// Runs once per application domain; all instances share one proxy object.
        /// </summary>
        static LinkTwoPointsOnSurface()
        {
            _subassemblyProxy = null;
            _DrawMethod = null;
            _GetLogicalNamesMethod = null;
            _GetInputParametersMethod = null;
            _GetOutputParametersMethod = null;

            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string dllfile = Path.Combine(directory, "e191536b5a9747ddae0c14252ae6bca4_Proxy.dll");
            
            // The template is looked up beside the host executable, while the output library is
            // written beside this assembly; the two folders may differ.
            string templateDirectory = Path.GetDirectoryName(Application.ExecutablePath);
            string template = Path.Combine(templateDirectory, "ProxyDllTemplate.tpl");

            bool needsCreateProxyDll = false;
            if (!File.Exists(dllfile))
            {
                // The proxy dll file does not exist, we will need generate the proxy dll.
                needsCreateProxyDll = true;
            }
            else
            {
                // If the proxy dll file exists, we need 
                // further check if it needs to be regenerated, i.e.
                // if the template has newer write time 
                // than the proxy dll. If yes, regenerate the proxy dll 
                // since the template might have been changed.
                if (File.Exists(template))
                {
                    // Last-write times are compared, so touching or copying the template forces a
                    // rebuild.
                    DateTime proxyWriteTime = File.GetLastWriteTime(dllfile);
                    DateTime templateWriteTime = File.GetLastWriteTime(template);
                    if (proxyWriteTime < templateWriteTime)
                    {
                        needsCreateProxyDll = true;
                    }
                }
                else
                {
                    // If the template does not exist, just use the existing
                    // proxy dll that we already have
                }
            }

            if (needsCreateProxyDll)
            {
                // Reached only when the template exists or the library is missing; with both
                // missing, this throws out of the static constructor and the type becomes
                // unusable.
                string sourceCodes = File.ReadAllText(template);
                sourceCodes = sourceCodes.Replace("%SubassemblyClassName_Proxy%", "LinkTwoPointsOnSurface");
                sourceCodes = sourceCodes.Replace("%XamlFileName_Proxy%", "e191536b5a9747ddae0c14252ae6bca4");
                sourceCodes = sourceCodes.Replace("%Version_Proxy%", "12.0.842.0");

                const string winformDllName = "System.Windows.Forms.dll";
                const string cSharpDllName = "Microsoft.CSharp.dll";
                const string systemDll = "System.dll";

                string[] assemblyReferenced =
                {
                    winformDllName,
                    cSharpDllName,
                    systemDll
                };

                // The old file is removed before compiling so a failed compile leaves no stale
                // library; the next load then regenerates.
                if (File.Exists(dllfile)) File.Delete(dllfile);

                CompileCodes(sourceCodes, assemblyReferenced, dllfile);
            }

            InitializeMethods(dllfile);
        }

        private static void InitializeMethods(string dllFile)
        {
            try
            {
                Assembly proxyAssembly = Assembly.LoadFrom(dllFile);
                // The type name is fixed here, not substituted from the template, so the template
                // must declare exactly this namespace and class or loading fails.
                Type proxyType = proxyAssembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.LinkTwoPointsOnSurface", true);

                _DrawMethod = proxyType.GetMethod("Draw");
                _GetLogicalNamesMethod = proxyType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = proxyType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = proxyType.GetMethod("GetOutputParameters");

                // Any failure from here back to loading the file is thrown on out of the static
                // constructor, with its cause.
                _subassemblyProxy = Activator.CreateInstance(proxyType);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The third argument asks for debug information with the assembly written to the
            // output path.
            CompilerParameters cp = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
            cp.GenerateExecutable = false;
            using (CSharpCodeProvider cSharpProvider = new CSharpCodeProvider())
            {
                // We recompile the src files back into Proxy.dll
                CompilerResults cr = cSharpProvider.CompileAssemblyFromSource(cp, sourceCodes);
                if (cr.Errors.HasErrors)
                {
                    // Thrown from the static constructor, so it surfaces as a
                    // TypeInitializationException on first use of the class.
                    throw new ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<CompilerError>(cr.Errors)));
                }
            }
        }

        public void Draw()
        {
            _DrawMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetLogicalNames()
        {
            _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetOutputParameters()
        {
            _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
        }

        public void GetInputParameters()
        {
            _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
        }
    }
}
