/*
 * Compiles a proxy assembly from a text template at run time and forwards calls to it. The static
 * constructor decides whether the proxy DLL beside this assembly must be regenerated from the
 * template in the host executable's folder, and compiles it with CodeDom if so. It then loads the
 * DLL and caches four reflected methods and one shared proxy object. Every instance method
 * forwards to that single static object, so all instances share its state. Because this setup runs
 * in the type initializer, a failed compile or load surfaces as a TypeInitializationException on
 * first use of the class.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Subassembly
{
    internal class LinkDeltaXOnSurface
    {
        /// <summary>
        /// The one proxy object created in InitializeMethods; calls from every instance of this
        /// class are invoked on it.
        /// </summary>
        private static object _subassemblyProxy = null;
        private static MethodInfo _DrawMethod = null;
        private static MethodInfo _GetLogicalNamesMethod = null;
        private static MethodInfo _GetInputParametersMethod = null;
        private static MethodInfo _GetOutputParametersMethod = null;

        /// <summary>
        /// Runs once per application domain, before any instance is created, so the DLL is compiled
        /// and loaded exactly once.
        /// </summary>
        static LinkDeltaXOnSurface()
        {
            string startupPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string proxyDLLFile = System.IO.Path.Combine(startupPath, "5a2edcc44fc448bc93a5e7a4a305aa86_Proxy.dll");
            string templateFolder = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            string templateFile = System.IO.Path.Combine(templateFolder, "ProxyDllTemplate.tpl");

            // The DLL is rebuilt when it is missing or older than the template; for example, a DLL
            // written at 10:00 and a template written at 10:05 forces a recompile, while a missing
            // template keeps the existing DLL.
            bool isRefreshRequired = false;
            if (!System.IO.File.Exists(proxyDLLFile))
                isRefreshRequired = true;
            else
            {
                if (System.IO.File.Exists(templateFile))
                {
                    var proxyDLLWriteTime = System.IO.File.GetLastWriteTime(proxyDLLFile);
                    var templateWriteTime = System.IO.File.GetLastWriteTime(templateFile);
                    if (proxyDLLWriteTime < templateWriteTime)
                        isRefreshRequired = true;
                }
                else //don't need to recompile it.
                    isRefreshRequired = false;
            }

            if (isRefreshRequired)
            {
                // When the DLL is missing, the template must exist, because this read is reached
                // without checking for it.
                string sourceCodesTemplate = System.IO.File.ReadAllText(templateFile);
                // Fills the placeholder tokens so the generated class name and file name match
                // this wrapper.
                string sourceCodes = sourceCodesTemplate.Replace("%SubassemblyClassName_Proxy%", "LinkDeltaXOnSurface");
                sourceCodes = sourceCodes.Replace("%XamlFileName_Proxy%", "5a2edcc44fc448bc93a5e7a4a305aa86");
                sourceCodes = sourceCodes.Replace("%Version_Proxy%", "12.0.842.0");

                string referencedAssembly1 = "System.Windows.Forms.dll";
                string referencedAssembly2 = "Microsoft.CSharp.dll";
                string referencedAssembly3 = "System.dll";
                string[] assembliesReferenced = { referencedAssembly1, referencedAssembly2, referencedAssembly3 };
                if (System.IO.File.Exists(proxyDLLFile))
                    System.IO.File.Delete(proxyDLLFile);

                CompileCodes(sourceCodes, assembliesReferenced, proxyDLLFile);
            }

            InitializeMethods(proxyDLLFile);
        }

        private static void InitializeMethods(string dllFile)
        {
            try
            {
                Assembly assembly = Assembly.LoadFrom(dllFile);
                // Passing true makes a missing type throw instead of returning null; GetMethod,
                // however, returns null for an absent name, and the matching forwarder would then
                // fail on Invoke.
                var type = assembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.LinkDeltaXOnSurface", true);
                _DrawMethod = type.GetMethod("Draw");
                _GetLogicalNamesMethod = type.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = type.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = type.GetMethod("GetOutputParameters");

                _subassemblyProxy = Activator.CreateInstance(type);

            }
            catch (Exception)
            {
                throw;
            }
        }

        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The final true asks the compiler to include debug information.
            System.CodeDom.Compiler.CompilerParameters cp = new System.CodeDom.Compiler.CompilerParameters(assembliesReferenced, outputDLLPath, true);
            // Generate a class library instead of 
            // an executable.
            cp.GenerateExecutable = false;

            // Invoke compilation of the source file.
            using (Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider())
            {
                System.CodeDom.Compiler.CompilerResults cr = provider.CompileAssemblyFromSource(cp, sourceCodes);

                if (cr.Errors.HasErrors)
                {
                    // Each compiler error is placed on its own line in the exception message.
                    throw new ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<System.CodeDom.Compiler.CompilerError>(cr.Errors)));
                }
            }
        }

        public void Draw()
        {
            // No arguments are passed and any return value is discarded; exceptions thrown inside
            // the proxy arrive wrapped in TargetInvocationException.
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
