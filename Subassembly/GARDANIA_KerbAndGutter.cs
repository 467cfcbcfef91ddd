/*
 * Builds, loads and forwards calls to a reflection-loaded proxy library. The static constructor
 * makes sure a proxy DLL sits beside this assembly, regenerating it from a template next to the
 * host executable when the DLL is missing or older than the template. It then loads the DLL once
 * and fills the shared method handles and the single proxy object. Every instance of this class
 * forwards its four public calls to that same shared object. Any exception raised during this
 * setup surfaces as a TypeInitializationException the first time the class is used.
 */
using System;
using System.IO;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Windows.Forms;

namespace Subassembly
{
    class GARDANIA_KerbAndGutter
    {
        #region proxy variables
        /// <summary>
        /// Shared by all instances and set only by InitializeMethods, so each forwarding call
        /// reaches one proxy object.
        /// </summary>
        private static object _subassemblyProxy = null;
        /// <summary>
        /// GetMethod returns null when no public method has this name, and Invoke on a null handle
        /// then throws in the forwarding method.
        /// </summary>
        private static MethodInfo _DrawMethod = null;
        private static MethodInfo _GetLogicalNamesMethod = null;
        private static MethodInfo _GetInputParametersMethod = null;
        private static MethodInfo _GetOutputParametersMethod = null;
        #endregion proxy variables


        #region initialization
        static GARDANIA_KerbAndGutter()
        {
            string currentDllPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string proxyDllFile = Path.Combine(currentDllPath, "5c444032599146dcba2230a14625281d_Proxy.dll");
            string executableDirectory = Path.GetDirectoryName(Application.ExecutablePath);
            string templateCodeFile = Path.Combine(executableDirectory, "ProxyDllTemplate.tpl");

            bool needsToUpdateProxy = false;
            if (!File.Exists(proxyDllFile))
            {
                needsToUpdateProxy = true;
            }
            else if (File.Exists(templateCodeFile))
            {
                // check whether we need to update the proxy dll, becuase the template has been updated
                DateTime proxyDateTime = File.GetLastWriteTime(proxyDllFile);
                DateTime templateDateTime = File.GetLastWriteTime(templateCodeFile);
                // The proxy is rebuilt only when it was written strictly earlier than the
                // template; with equal timestamps the existing DLL is kept.
                if (proxyDateTime < templateDateTime)
                {
                    needsToUpdateProxy = true;
                }
            }
            else
            {
                // If the proxy dll exists but the template file doesn't exist. It means this assembly is
                // deployed at the machine not having Subassembly Composer installed. Simple use the existing
                // Proxy dll
            }

            if (needsToUpdateProxy)
            {
                // A missing library leads here without the template being checked; with no
                // template, ReadAllText throws out of the static constructor.
                string fileContent = File.ReadAllText(templateCodeFile);
                // Each placeholder is replaced wherever it occurs; a placeholder missing from the
                // template leaves the text unchanged.
                string proxyCode = fileContent.Replace("%SubassemblyClassName_Proxy%", "GARDANIA_KerbAndGutter");
                proxyCode = proxyCode.Replace("%XamlFileName_Proxy%", "5c444032599146dcba2230a14625281d");
                proxyCode = proxyCode.Replace("%Version_Proxy%", "12.0.842.0");

                string windowsFormsDll = "System.Windows.Forms.dll";
                string cSharpDll = "Microsoft.CSharp.dll";
                string systemDll = "System.dll";
                string[] assembliesReferenced = new string[] { windowsFormsDll, cSharpDll, systemDll };

                // The old proxy is removed first so the compiler writes a fresh file at the same
                // path.
                if (File.Exists(proxyDllFile))
                {
                    File.Delete(proxyDllFile);
                }
                CompileCodes(proxyCode, assembliesReferenced, proxyDllFile);
            }

            // Runs whether or not the proxy was rebuilt, so an existing DLL is loaded unchanged.
            InitializeMethods(proxyDllFile);
        }

        private static void InitializeMethods(string dllFile)
        {
            try
            {
                Assembly assm = Assembly.LoadFrom(dllFile);
                // The true argument makes a missing type throw rather than return null, which
                // sends control to the catch, which throws it on.
                Type classType = assm.GetType("Autodesk.SubassemblyComposer.CivilRuntime.GARDANIA_KerbAndGutter", true);
                _DrawMethod = classType.GetMethod("Draw");
                _GetLogicalNamesMethod = classType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = classType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = classType.GetMethod("GetOutputParameters");
                // The proxy type needs a constructor that Activator can call without arguments. It
                // is created once per process, not once per wrapper instance.
                _subassemblyProxy = Activator.CreateInstance(classType);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The true argument asks for debug information.
            CompilerParameters cp = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
            cp.GenerateExecutable = false;

            using (Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider())
            {
                CompilerResults cr = provider.CompileAssemblyFromSource(cp, sourceCodes);
                // Warnings alone do not stop the build. On errors, each one is joined onto its own
                // line of the exception message.
                if (cr.Errors.HasErrors)
                {
                    throw new System.ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<CompilerError>(cr.Errors)));
                }
            }
        }
        #endregion initialization
        public void Draw()
        {
            // Passing null as the argument list requires the proxy method to take no parameters,
            // and any value it returns is discarded.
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
