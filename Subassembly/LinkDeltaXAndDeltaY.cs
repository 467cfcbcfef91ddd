/*
 * Creates a proxy assembly at runtime and passes four parameterless calls on to it through
 * reflection. A static constructor checks that the proxy DLL beside this assembly exists and is no
 * older than the template file beside the host executable. Otherwise it fills placeholders in the
 * template, compiles it with CodeDom and writes the DLL. It then loads the DLL, looks up one type
 * and its four methods, and creates a single instance that the public methods of every wrapper
 * object invoke.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using TextBox = System.Windows.Forms.TextBox;
using Keys = System.Windows.Forms.Keys;

namespace Subassembly
{
    /// <summary>
    /// Description of subassembly: LinkDeltaXAndDeltaY
    /// </summary>
    internal class LinkDeltaXAndDeltaY
    {
        /// <summary>
        /// One proxy object shared by all instances of this class; each public method invokes its
        /// cached MethodInfo against it.
        /// </summary>
        private static object _subassemblyProxy;
        private static MethodInfo _DrawMethod;
        private static MethodInfo _GetLogicalNamesMethod;
        private static MethodInfo _GetInputParametersMethod;
        private static MethodInfo _GetOutputParametersMethod;

        /// <summary>
        /// Runs once per AppDomain before first use; any exception escapes as
        /// TypeInitializationException and leaves the type unusable afterwards.
        /// </summary>
        static LinkDeltaXAndDeltaY()
        {
            _subassemblyProxy = null;
            _DrawMethod = null;
            _GetLogicalNamesMethod = null;
            _GetInputParametersMethod = null;
            _GetOutputParametersMethod = null;
            string thisDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string proxyAssemblyPath = Path.Combine(thisDir, "009d7d611538466890b9d5c51f1d30aa_Proxy.dll");
            string assemblyDir = Path.GetDirectoryName(Application.ExecutablePath);
            string tplFilePath = Path.Combine(assemblyDir, "ProxyDllTemplate.tpl");
            bool recompile = false;
            // Recompile when the DLL is missing, or when the template exists and was written after
            // the DLL; a present DLL with no template is loaded as it is.
            if (!File.Exists(proxyAssemblyPath))
            {
                recompile = true;
            }
            else
            {
                if (File.Exists(tplFilePath))
                {
                    DateTime dllLastWriteTime = File.GetLastWriteTime(proxyAssemblyPath);
                    DateTime tplLastWriteTime = File.GetLastWriteTime(tplFilePath);
                    if (dllLastWriteTime < tplLastWriteTime)
                        recompile = true;
                }
            }
            if (recompile)
            {
                // When neither the DLL nor the template exists, ReadAllText throws
                // FileNotFoundException here.
                string codes = System.IO.File.ReadAllText(tplFilePath);
                // Plain string replacement, so every occurrence of each placeholder in the
                // template is substituted.
                codes = codes.Replace("%SubassemblyClassName_Proxy%", "LinkDeltaXAndDeltaY");
                codes = codes.Replace("%XamlFileName_Proxy%", "009d7d611538466890b9d5c51f1d30aa");
                codes = codes.Replace("%Version_Proxy%", "12.0.842.0");
                string formsAssemblyName = "System.Windows.Forms.dll";
                string csharpAssemblyName = "Microsoft.CSharp.dll";
                string systemAssemblyName = "System.dll";
                string[] refAssemblies = 
                {
                    formsAssemblyName, 
                    csharpAssemblyName,
                    systemAssemblyName
                };
                // With the old DLL removed first, a compile that throws leaves no file, so the
                // next load retries the compile instead of loading the outdated one.
                if (File.Exists(proxyAssemblyPath))
                    File.Delete(proxyAssemblyPath);
                CompileCodes(codes, refAssemblies, proxyAssemblyPath);
            }
            InitializeMethods(proxyAssemblyPath);
        }

        private static void InitializeMethods(string dllFile)
        {
            try
            {
                System.Reflection.Assembly subassemblyProxyAssembly = System.Reflection.Assembly.LoadFrom(dllFile);
                // Passing true makes a missing type throw rather than return null; GetMethod, by
                // contrast, returns null for an absent method, which would make the matching
                // forwarder throw NullReferenceException.
                System.Type subassemblyType = subassemblyProxyAssembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.LinkDeltaXAndDeltaY", true);
                _DrawMethod = subassemblyType.GetMethod("Draw");
                _GetLogicalNamesMethod = subassemblyType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = subassemblyType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = subassemblyType.GetMethod("GetOutputParameters");
                // Needs a public parameterless constructor on the proxy type.
                _subassemblyProxy = Activator.CreateInstance(subassemblyType);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The third argument requests debug information; the output file name sends the
            // assembly to disk at the proxy path.
            System.CodeDom.Compiler.CompilerParameters cp = new System.CodeDom.Compiler.CompilerParameters(assembliesReferenced, outputDLLPath, true);
            cp.GenerateExecutable = false;
            using (Microsoft.CSharp.CSharpCodeProvider codeProvider = new Microsoft.CSharp.CSharpCodeProvider())
            {
                System.CodeDom.Compiler.CompilerResults cr = codeProvider.CompileAssemblyFromSource(cp, new string[] { sourceCodes });
                // HasErrors ignores warnings; on failure each CompilerError's text is joined with
                // new lines into the exception message.
                if (cr.Errors.HasErrors)
                {
                    throw new System.ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<System.CodeDom.Compiler.CompilerError>(cr.Errors)));
                }
            }

        }
        /// <summary>
        /// Invoked with no arguments and the result discarded; exceptions raised inside the proxy
        /// arrive wrapped in TargetInvocationException.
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
