using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Subassembly
{
    class LinkTwoPointSurfaceProjection
    {
        /// <summary>
        /// Set by InitializeMethods; a failure there is thrown on, so the class is never used
        /// without it.
        /// </summary>
        private static object _subassemblyProxy = null;
        private static MethodInfo _DrawMethod = null;
        private static MethodInfo _GetLogicalNamesMethod = null;
        private static MethodInfo _GetInputParametersMethod = null;
        private static MethodInfo _GetOutputParametersMethod = null;

        /// <summary>
        /// Static constructor for the class
        /// </summary>
        static LinkTwoPointSurfaceProjection()
        {

            // The absolute path to the "XXX_Proxy.dll". The "XXX_Proxy.dll" will be the proxy of the subassembly
            // (e.g XXX is the subassembly xaml file name).
            var proxyDllFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "0838c7711f3941fab91c8c283f42e8de_Proxy.dll");

            // The absolute path to "ProxyDllTemplate.tpl", which is the C# source code template for the subassembly's proxy
            var dllTemplateFile = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "ProxyDllTemplate.tpl");

            bool needRegenerateProxyDll = false;

            // Check to see if the "XXX_Proxy.dll" exists
            if (!File.Exists(proxyDllFile))
            {
                // A missing proxy forces a rebuild even when no template exists; ReadAllText below
                // will then throw inside the static constructor, making the type unusable.
                needRegenerateProxyDll = true;
            }
            else
            {
                // Check to see if the "ProxyDllTemplate.tpl" exists
                if (File.Exists(dllTemplateFile))
                {
                    // compare the modified time between XXX_Proxy.dll and ProxyDllTemplate.tpl.
                    // if ProxyDllTemplate.tpl is newer, we need to re-generate the proxy dll.
                    DateTime datetimeOfProxyDllFile = File.GetLastWriteTime(proxyDllFile);
                    DateTime datetimeOfDllTemplate = File.GetLastWriteTime(dllTemplateFile);
                    // Strictly older only: equal write times count as current, so a template saved
                    // in the same timestamp tick as the existing proxy does not trigger a rebuild.
                    if (datetimeOfProxyDllFile < datetimeOfDllTemplate)
                        needRegenerateProxyDll = true;
                }
                else
                {
                    // We have "XXX_Proxy.dll", but we don't have ProxyDllTemplate.tpl to re-generate it.
                    // In this case, we'll simply use the existing "XXX_Proxy.dll" (don't regenerate)
                }
            }

            // Reached with the flag false when the proxy exists and is not older than the template,
            // or there is no template, in which case the existing proxy is loaded as is.
            if (needRegenerateProxyDll)
            {
                // Read the content of the 'dll template"
                var sourceCodeTemplate = File.ReadAllText(dllTemplateFile);

                // replace the "%SubassemblyClassName_Proxy%" to the real name of the proxy class
                var sourceCodes = sourceCodeTemplate.Replace("%SubassemblyClassName_Proxy%", "LinkTwoPointSurfaceProjection");

                // replace the "%XamlFileName_Proxy%" to the GUID of the subassembly xaml file
                sourceCodes = sourceCodes.Replace("%XamlFileName_Proxy%", "0838c7711f3941fab91c8c283f42e8de");

                // replace the "%Version_Proxy%" to the version of the proxy class
                sourceCodes = sourceCodes.Replace("%Version_Proxy%", "12.0.842.0");

                // Initializes the assembly names which the proxy source code references
                string dllName1 = "System.Windows.Forms.dll";
                // These names are resolved by the compiler, not as paths beside the proxy, so the
                // template may use only types from these assemblies and mscorlib.
                string dllName2 = "Microsoft.CSharp.dll";
                string dllName3 = "System.dll";
                string[] assembliesReferenced = { dllName1, dllName2, dllName3 };

                // If "XXX_Proxy.dll" already exists, delete it first
                if (File.Exists(proxyDllFile))
                    File.Delete(proxyDllFile);

                // We'll leverage the C# compiler to compile the source code to a Dll (XXX_Proxy.dll) and write to certain path
                CompileCodes(sourceCodes, assembliesReferenced, proxyDllFile);
            }

            // Initializes the METHODINFOs for the class
            InitializeMethods(proxyDllFile);
        }

        /// <summary>
        /// Any failure to load the assembly, find the type or construct it is thrown on out of the
        /// static constructor, with its cause.
        /// </summary>
        private static void InitializeMethods(string dllFile)
        {
            try
            {
                // Load the assembly for the XXX_Proxy class
                // You don't want to use Assembly.Load(), because the path of the assembly is not in application's probing path.
                // Reference: https://msdn.microsoft.com/en-us/library/hh835057.aspx
                // Use Assembly.LoadFrom() to load assembly from custom path
                var assemblyCreated = System.Reflection.Assembly.LoadFrom(dllFile);

                // Get the type and methodinfo, and create instance of the class
                var subassemblyProxy = assemblyCreated.GetType("Autodesk.SubassemblyComposer.CivilRuntime.LinkTwoPointSurfaceProjection", true);
                // GetMethod returns null rather than throwing when the name is absent, so a
                // template lacking one of these methods loads without error and fails only at the
                // call.
                _DrawMethod = subassemblyProxy.GetMethod("Draw");
                _GetLogicalNamesMethod = subassemblyProxy.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = subassemblyProxy.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = subassemblyProxy.GetMethod("GetOutputParameters");

                // Created last, so on a failed lookup or load the instance stays null even if some
                // method fields were already assigned.
                _subassemblyProxy = Activator.CreateInstance(subassemblyProxy);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Throws ApplicationException when the compiler reports errors; that escapes the static
        /// constructor, so the class cannot be used for the rest of the process.
        /// </summary>
        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The third argument asks the compiler to emit debug information; the output path is
            // where the proxy is written and later loaded from.
            var compileParameter = new System.CodeDom.Compiler.CompilerParameters(
                assembliesReferenced, outputDLLPath, true);
            compileParameter.GenerateExecutable = false;

            using (var cSharpCodeProvider = new Microsoft.CSharp.CSharpCodeProvider())
            {
                var results = cSharpCodeProvider.CompileAssemblyFromSource(compileParameter, sourceCodes);
                if (results.Errors.HasErrors)
                {
                    throw new System.ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<System.CodeDom.Compiler.CompilerError>(results.Errors)));
                }
            }
        }

        #region Methods
        /// <summary>
        /// Each call forwards to the loaded proxy instance with no arguments and drops any return
        /// value.
        /// </summary>
        public void Draw()
        {
            // ***Be aware: do NOT modify this method.
            _DrawMethod.Invoke(_subassemblyProxy, null);
        }
        public void GetLogicalNames()
        {
            // ***Be aware: do NOT modify this method.
            _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
        }
        public void GetOutputParameters()
        {
            // ***Be aware: do NOT modify this method.
            _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
        }
        public void GetInputParameters()
        {
            // ***Be aware: do NOT modify this method.
            _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
        }
        #endregion
    }

}
