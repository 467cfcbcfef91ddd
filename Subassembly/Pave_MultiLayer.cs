/*
 * Builds, loads and forwards calls to a compiled proxy assembly kept beside the executing
 * assembly. The static constructor rebuilds the proxy dll from a text template next to the
 * application executable when the dll is missing or older than the template, then loads it through
 * reflection. It caches four method handles and one proxy instance in static fields, so every
 * Pave_MultiLayer object forwards to that same shared instance. The public methods pass no
 * arguments and discard any return value.
 */
using System;
namespace Subassembly {
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using System.CodeDom.Compiler;
    using Microsoft.CSharp;
    
    
    internal class Pave_MultiLayer {
        
        private static object _subassemblyProxy;
        
        private static MethodInfo _DrawMethod;
        
        private static MethodInfo _GetLogicalNamesMethod;
        
        private static MethodInfo _GetInputParametersMethod;
        
        private static MethodInfo _GetOutputParametersMethod;
        
        static Pave_MultiLayer() {
            _subassemblyProxy = null;
            _DrawMethod = null;
            _GetLogicalNamesMethod = null;
            _GetInputParametersMethod = null;
            _GetOutputParametersMethod = null;
            String curDllFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            String proxyDllFile = Path.Combine(curDllFolder, "9b63203160ef40d5a86977b04ded33fd_Proxy.dll");
            String templateDir = Path.GetDirectoryName(Application.ExecutablePath);
            String templateFile = Path.Combine(templateDir, "ProxyDllTemplate.tpl");
            // The dll is rebuilt when it is missing, or when both files exist and the template is
            // newer; an existing dll is kept if the template is absent.
            Boolean recreate = false;
            // Check whether the template file exists. If yes, decide whether the existing proxy dll 
            // needs to be recreated by comparing the LastWriteTime of the proxy dll and the template file.
            if (!File.Exists(proxyDllFile)) {
                recreate = true;
            }
            else if (File.Exists(templateFile)) {
                DateTime dllTime = File.GetLastWriteTime(proxyDllFile);
                DateTime templateTime = File.GetLastWriteTime(templateFile);
                // Strictly older only: equal timestamps keep the current dll.
                if ((dllTime < templateTime)) {
                    recreate = true;
                }
            }
            if (recreate) {
                // When the dll is missing, the template must exist; otherwise ReadAllText throws,
                // and the type's static initialization fails.
                string sourceCodes = File.ReadAllText(templateFile);
                sourceCodes = sourceCodes.Replace("%SubassemblyClassName_Proxy%", "Pave_MultiLayer");
                sourceCodes = sourceCodes.Replace("%XamlFileName_Proxy%", "9b63203160ef40d5a86977b04ded33fd");
                sourceCodes = sourceCodes.Replace("%Version_Proxy%", "13.2.2244.0");
                string dllWindowsForms = "System.Windows.Forms.dll";
                string dllCSharp = "Microsoft.CSharp.dll";
                string dllSystem = "System.dll";
                string[] assembliesReferenced = new string[] {
                        dllWindowsForms,
                        dllCSharp,
                        dllSystem};
                // The old dll is removed before compiling, so a failed compile leaves no dll
                // behind.
                if (File.Exists(proxyDllFile))
                    File.Delete(proxyDllFile);
                CompileCodes(sourceCodes, assembliesReferenced, proxyDllFile);
            }
            // Runs whether or not a rebuild happened, so every call path ends by loading from
            // proxyDllFile.
            InitializeMethods(proxyDllFile);
        }
        
        private static void InitializeMethods(String dllFile) {
            try {
                Assembly AssemblyDLL = Assembly.LoadFrom(dllFile);
                // Passing true makes a missing type throw instead of returning null.
                Type proxyType = AssemblyDLL.GetType("Autodesk.SubassemblyComposer.CivilRuntime.Pave_MultiLayer", true);
                // GetMethod returns null for a missing public method, which then surfaces only
                // when the matching forwarding method calls Invoke.
                _DrawMethod = proxyType.GetMethod("Draw");
                _GetLogicalNamesMethod = proxyType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = proxyType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = proxyType.GetMethod("GetOutputParameters");
                // Requires a public parameterless constructor on the proxy type; this single
                // instance serves all callers.
                _subassemblyProxy = Activator.CreateInstance(proxyType);
            }
            catch (Exception) {
                // Rethrows unchanged, so load failures propagate out of the static constructor.
                throw;
            }
        }
        
        private static void CompileCodes(String sourceCodes, 
                String[] assembliesReferenced, 
                String outputDLLPath) {
            // Create the Compiler with CompilerParameters for compiling the proxy code to proxy Dll
            CompilerParameters paras = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
            paras.GenerateExecutable = false;
            using (CSharpCodeProvider csProvider = new CSharpCodeProvider()) {
                // Compile the source code to dll
                CompilerResults cr = csProvider.CompileAssemblyFromSource(paras, sourceCodes);
                // Check the compile results
                if (cr.Errors.HasErrors) {
                    // Each CompilerError's text goes on its own line, appended straight after the
                    // message with no separator.
                    throw new ApplicationException("Failed to compile assembly from source!" + 
                            string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<CompilerError>(cr.Errors)));
                }
            }
        }
        
        // Entry of Draw Method in Subassembly
        ///<summary>Subassembly Composer Draw Routine</summary>
        public void Draw() {
            // The null argument array matches a parameterless Draw on the proxy; exceptions thrown
            // inside arrive wrapped in TargetInvocationException.
            _DrawMethod.Invoke(_subassemblyProxy, null);
        }
        
        // Entry of GetLogicalNames Method in Subassembly
        ///<summary>Subassembly Composer GetLogicalNames Routine</summary>
        public void GetLogicalNames() {
            // Forwards like Draw; fails with NullReferenceException if the proxy lacked this
            // method.
            _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
        }
        
        // Entry of GetOutputParameters Method in Subassembly
        ///<summary>Subassembly Composer GetOutputParameters Routine</summary>
        public void GetOutputParameters() {
            // Same forwarding pattern, using the cached GetOutputParameters handle.
            _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
        }
        
        // Entry of GetInputParameters Method in Subassembly
        ///<summary>Subassembly Composer GetInputParameters Routine</summary>
        public void GetInputParameters() {
            // Same forwarding pattern, using the cached GetInputParameters handle.
            _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
        }
    }
}
