/*
 * Loads a proxy class from a DLL beside this assembly and forwards four parameterless calls to it
 * by reflection. The DLL is first compiled from a text template when it is absent, or when it is
 * older than the template. The static constructor decides whether to compile, fills the template's
 * placeholders and calls CompileCodes, then InitializeMethods. InitializeMethods stores the loaded
 * type's methods and one shared instance in static fields. Every instance of this class forwards
 * to that single proxy object, and any failure surfaces as a TypeInitializationException on first
 * use of the class.
 */
using System;
using System.IO;
using System.Reflection;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.Windows.Forms;
namespace Subassembly
{
    class GARDANIA_Kerb
    { 
        /// <summary>
        /// The one proxy instance that all forwarding methods invoke on; it is set only by
        /// InitializeMethods.
        /// </summary>
        private static object _subassemblyProxy = null;
        /// <summary>
        /// Each MethodInfo is looked up by name alone, so the proxy type must expose exactly one
        /// public method of that name.
        /// </summary>
        private static MethodInfo _DrawMethod = null;
        private static MethodInfo _GetLogicalNamesMethod = null;
        private static MethodInfo _GetInputParametersMethod = null;
        private static MethodInfo _GetOutputParametersMethod = null;
        static GARDANIA_Kerb()
        {
            // The DLL is placed in this assembly's own folder, while the template is looked up
            // beside the host executable, which can be a different folder.
            string BIN_DirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string proxyDllFile = Path.Combine(BIN_DirPath, "c793c6ef2b13425e8726bfe2fa9f939c_Proxy.dll");

            string templateDirPath = Path.GetDirectoryName(Application.ExecutablePath);
            string templateFile = Path.Combine(templateDirPath, "ProxyDllTemplate.tpl");

            bool bCompile = false;
            // The DLL is compiled when it is missing, or when the template exists and was written
            // after it; for example, a DLL written at 10:00 and a template at 10:05 give a
            // recompile.
            if (!File.Exists(proxyDllFile))
            {
                bCompile = true;
            }
            else if (File.Exists(templateFile))
            {
                DateTime dll_LastWriteTime = File.GetLastWriteTime(proxyDllFile);
                DateTime template_LastWriteTime = File.GetLastWriteTime(templateFile);
                if (dll_LastWriteTime < template_LastWriteTime)
                    bCompile = true;
            }
            else
            {
                // With a proxy DLL present but no template, the existing DLL is loaded as it is.
            }

            if (bCompile)
            {
                // This is also reached when both files are absent, and then ReadAllText throws, so
                // the class fails to initialize.
                string templateText = File.ReadAllText(templateFile);
                string strSC_Proxy = templateText.Replace("%SubassemblyClassName_Proxy%", "GARDANIA_Kerb");
                strSC_Proxy = strSC_Proxy.Replace("%XamlFileName_Proxy%", "c793c6ef2b13425e8726bfe2fa9f939c");
                strSC_Proxy = strSC_Proxy.Replace("%Version_Proxy%", "12.0.842.0");


                string windowsFormsDll = "System.Windows.Forms.dll";
                string microsoftCSharpDll = "Microsoft.CSharp.dll";
                string systemDll = "System.dll";
                string[] assembliesReferenced = { windowsFormsDll, microsoftCSharpDll, systemDll };

                // The old DLL is removed first, so a failed compile leaves no DLL behind and the
                // next run tries to compile again.
                if (File.Exists(proxyDllFile))
                    File.Delete(proxyDllFile);

                CompileCodes(strSC_Proxy, assembliesReferenced, proxyDllFile);
            }

            InitializeMethods(proxyDllFile);
        }
        static void InitializeMethods(string dllFile)
        {
            try
            {
                // Any load, lookup or construction failure is thrown on out of the static
                // constructor, with its cause.
                Assembly subassemblyProxyAssembly = Assembly.LoadFrom(dllFile);
                // Passing true makes GetType throw, instead of returning null, when the named type
                // is absent.
                Type subassemblyProxyType = subassemblyProxyAssembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.GARDANIA_Kerb", true);
          
                _DrawMethod = subassemblyProxyType.GetMethod("Draw");
                _GetLogicalNamesMethod = subassemblyProxyType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = subassemblyProxyType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = subassemblyProxyType.GetMethod("GetOutputParameters");
                // Activator.CreateInstance needs a public parameterless constructor on the proxy
                // type.
                _subassemblyProxy = Activator.CreateInstance(subassemblyProxyType);
            }
            catch (Exception)
            {
                throw;
            }
        }
        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The third argument asks for debug information; the compiled library is written to
            // outputDLLPath.
            CompilerParameters parameters = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
            parameters.GenerateExecutable = false;
            using (CSharpCodeProvider csp = new CSharpCodeProvider())
            {
                CompilerResults results = csp.CompileAssemblyFromSource(parameters, sourceCodes);
                if (results.Errors.HasErrors)
                {
                    // The message puts each compiler error on its own line after the fixed prefix,
                    // with no separator before the first one.
                    throw new ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<CompilerError>(results.Errors)));
                }
            }
        }
        /// <summary>
        /// Each forwarding call passes no arguments and discards any return value; exceptions
        /// thrown by the proxy arrive wrapped in a TargetInvocationException.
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
    }
}
