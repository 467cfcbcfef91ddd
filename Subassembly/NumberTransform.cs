namespace Subassembly
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.CodeDom.Compiler;
    using System.Windows.Forms;

    using Microsoft.CSharp;

    internal class NumberTransform
    {
        private static object _subassemblyProxy;
        private static MethodInfo _DrawMethod;
        private static MethodInfo _GetLogicalNamesMethod;
        private static MethodInfo _GetInputParametersMethod;
        private static MethodInfo _GetOutputParametersMethod;

        /// <summary>
        /// This runs once per process, before the first use of the type. All member methods share
        /// the static proxy and MethodInfo fields set here.
        /// </summary>
        static NumberTransform()
        {
            _subassemblyProxy = null;
            _DrawMethod = null;
            _GetLogicalNamesMethod = null;
            _GetInputParametersMethod = null;
            _GetOutputParametersMethod = null;

            // Get the location where the executing dll is residing    
            string directoryToDLL = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The proxy sits next to this assembly, but the template is read from the host
            // application's folder. The two directories can differ.
            string subassemblyProxyDllPathString = Path.Combine(directoryToDLL, "164c6cb167d3430fae83720338b61802_Proxy.dll");
            string templateDirectoryPathString = Path.GetDirectoryName(Application.ExecutablePath);
            string proxyDllTemplatePathString = Path.Combine(templateDirectoryPathString, "ProxyDllTemplate.tpl");
            bool needCompile = false;
            if (!File.Exists(subassemblyProxyDllPathString))
            {
                // Proxy dll not existed means come to this branch for the first time.
                needCompile = true;
            }
            else if (File.Exists(proxyDllTemplatePathString))
            {
                DateTime proxyDllWriteTime = File.GetLastWriteTime(subassemblyProxyDllPathString);
                DateTime proxyDllTemplateWriteTime = File.GetLastWriteTime(proxyDllTemplatePathString);
                // Rebuild only when the proxy is strictly older than the template. Equal write
                // times keep the existing proxy.
                if (proxyDllWriteTime < proxyDllTemplateWriteTime)
                    needCompile = true;
            }
            // A proxy exists but there is no template to compare against: the existing proxy is
            // loaded as it is.

            if (needCompile)
            {
                string proxyDllTemplate = File.ReadAllText(proxyDllTemplatePathString);

                // These placeholders must match the tokens in the template exactly. The class name
                // here has to agree with the type name looked up in InitializeMethods.
                proxyDllTemplate = proxyDllTemplate.Replace("%SubassemblyClassName_Proxy%", "NumberTransform");
                proxyDllTemplate = proxyDllTemplate.Replace("%XamlFileName_Proxy%", "164c6cb167d3430fae83720338b61802");
                proxyDllTemplate = proxyDllTemplate.Replace("%Version_Proxy%", "12.0.842.0");

                string systemWindowsForms = "System.Windows.Forms.dll";
                string csharpDLL = "Microsoft.CSharp.dll";
                string systemDLL = "System.dll";

                string[] assembliesReferencedByCodes = { systemWindowsForms, csharpDLL, systemDLL };
                // Any existing proxy is removed before compiling, so a failed compile leaves no
                // proxy behind rather than the old one.
                if (File.Exists(subassemblyProxyDllPathString))
                    File.Delete(subassemblyProxyDllPathString);
                CompileCodes(proxyDllTemplate,
                        assembliesReferencedByCodes,
                        subassemblyProxyDllPathString);
            }

            InitializeMethods(subassemblyProxyDllPathString);
        }

        private static void InitializeMethods(string dllFile)
        {
            try
            {
                Assembly assembly = Assembly.LoadFrom(dllFile);
                // Passing true makes a missing type throw, and the catch below throws it on. Fields
                // assigned before a failure keep their values, while _subassemblyProxy stays null.
                Type subassemblyProxyType = assembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.NumberTransform", true);
                _DrawMethod = subassemblyProxyType.GetMethod("Draw");
                _GetLogicalNamesMethod = subassemblyProxyType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = subassemblyProxyType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = subassemblyProxyType.GetMethod("GetOutputParameters");
                _subassemblyProxy = Activator.CreateInstance(subassemblyProxyType);
            }
            catch (Exception)
            {
                // Failed to load assembly from dll file. Possible cases could contribute to this.
                // 1. Dll path is changed, maybe sda/dll file is moved to a different place.
                // 2. Dll file is corrupted.
                // 3. Loaded dll is not the dll file we thought, it could be linked to another sda and some process happens to write on it.
                throw;
            }
        }

        private static void CompileCodes(string sourceCodes,
                    string[] assembliesReferenced, string outputDLLPath)
        {
            // The third argument, true, asks for debug information with the assembly written to
            // outputDLLPath.
            CompilerParameters compilerParameters = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
            compilerParameters.GenerateExecutable = false;
            using (CSharpCodeProvider cscProvider = new CSharpCodeProvider())
            {
                //compile source code
                CompilerResults results
                    = cscProvider.CompileAssemblyFromSource(compilerParameters, sourceCodes);
                if (results.Errors.HasErrors)
                {
                    // The exception escapes the static constructor, which makes this type unusable
                    // for the rest of the process.
                    throw new ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<CompilerError>(results.Errors)));
                }
            }
        }

        #region subassembly member methods

        /// <summary>
        /// Any return value from the proxy method is discarded, and the same holds for the other
        /// forwarding methods.
        /// </summary>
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

        #endregion
    }
}
