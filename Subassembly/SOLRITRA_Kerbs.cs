#pragma warning disable 1591

namespace Subassembly
{
    
    internal class SOLRITRA_Kerbs
    {
        
        #region Fields that holds proxy dll's assembly and Type data
        
        private static object _subassemblyProxy; // Subassembly class instance
        
        private static System.Reflection.MethodInfo _DrawMethod; // Draw method of subassembly
        
        private static System.Reflection.MethodInfo _GetLogicalNamesMethod;
        
        private static System.Reflection.MethodInfo _GetInputParametersMethod;
        
        private static System.Reflection.MethodInfo _GetOutputParametersMethod;

        #endregion
        
        #region Static constructor
        
        /// <summary>
        /// Static constructor of the subassembly.
        /// </summary>
        /// <remarks>
        /// Automatical C# compilation is augmented here to create the subassembly's proxy dll with the corresponding .cs file.
        /// </remarks>
        static SOLRITRA_Kerbs()
        // There's no synchronization in the static constructor per C# requirement. 
        // API always load subassemblies from dlls in one --appdomain-- one-- thread.
        {
            _subassemblyProxy = null; // Subassembly class instance
            
            _DrawMethod = null; // Draw method of subassembly
            
            _GetLogicalNamesMethod = null;
            
            _GetInputParametersMethod = null;
            
            _GetOutputParametersMethod = null;
            
            // Compose the cs filename for proxy dll as subassembly composer does. 
            string dllPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string proxyDLLFileName = System.IO.Path.Combine(dllPath, "8ef9bad3f120432693518c8cf7b295b5_Proxy.dll");
            // The template is looked up beside the host executable, while the proxy dll is written
            // beside this assembly; the two folders can differ.
            string templateFolderName = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            string csTemplateFileName = System.IO.Path.Combine(templateFolderName, "ProxyDllTemplate.tpl");

            // Determines whether auto C# compilation is necessary.
            bool needAutoRecompile = false;

            // Rebuild rules: a missing dll always forces a rebuild; an existing dll is rebuilt
            // only when the template exists and was written later than the dll. An existing dll
            // with no template is left alone but is still loaded below.
            if ( !System.IO.File.Exists(proxyDLLFileName) )
            {
                // If the template is also missing, ReadAllText below throws inside the static
                // constructor, and every later use of this type fails with
                // TypeInitializationException.
                needAutoRecompile = true;
            }
            else if (System.IO.File.Exists(csTemplateFileName))
            {
                System.DateTime proxyDllDateTime = System.IO.File.GetLastWriteTime(proxyDLLFileName);
                System.DateTime csTemplateDateTime = System.IO.File.GetLastWriteTime(csTemplateFileName);
                
                // Perform recompilation when dlls are built earlier than the template.
                if (proxyDllDateTime < csTemplateDateTime)
                    needAutoRecompile = true;
            }
            else
            {
                // With a proxy dll on disk and no template, the existing proxy dll is loaded below.
            }
            
            if (needAutoRecompile)
            {
                string csCodesContent = System.IO.File.ReadAllText(csTemplateFileName);
                // These placeholder names must match the template text exactly; any placeholder
                // left unreplaced stays in the source given to the compiler.
                string csContentFinal = csCodesContent.Replace("%SubassemblyClassName_Proxy%", "SOLRITRA_Kerbs");
                csContentFinal = csContentFinal.Replace("%XamlFileName_Proxy%", "8ef9bad3f120432693518c8cf7b295b5");
                csContentFinal = csContentFinal.Replace("%Version_Proxy%", "12.0.842.0");
                
                // Assemblies referenced array
                string assembly1 = @"System.Windows.Forms.dll";
                string assembly2 = @"Microsoft.CSharp.dll";
                string assembly3 = @"System.dll";
                string[] assembliesReferenced = { 
                    assembly1
                    , assembly2
                    , assembly3 
                };
                
                // The old dll is deleted before compiling, so a failed compile leaves no dll and
                // the load below finds nothing.
                if (System.IO.File.Exists(proxyDLLFileName))
                    System.IO.File.Delete(proxyDLLFileName);

                // Auto re-compile cs codes into dll.
                CompileCodes(csContentFinal, assembliesReferenced, proxyDLLFileName);
            }
            
            // Important !
            //  Initialize subassembly proxy in the static constructor.
            // Create instance and save Type and Method data in private fields. 
            InitializeMethods(proxyDLLFileName);

        } // End of static constructor

        #endregion

        #region Methods that create proxy instance and Type data
        
        /// <summary>
        /// Initializes subassembly's proxy object and Type data.
        /// </summary>
        /// <param name="dllFile"> Subassembly's proxy file name on the disk.</param>
        private static void InitializeMethods(string dllFile)
        {
            // Any load, type lookup or construction failure is thrown on out of the static
            // constructor, so callers never reach Invoke without the proxy.
            try
            {
                // Dynamically load assembly from file.
                System.Reflection.Assembly dllAssembly = System.Reflection.Assembly.LoadFrom(dllFile);
                
                // Get type instance that reads from assembly.
                // Throw exception when error.
                System.Type subassemblyType = dllAssembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.SOLRITRA_Kerbs", throwOnError: true);

                // Bind methods.
                _DrawMethod = subassemblyType.GetMethod("Draw");
                // GetMethod returns null when the name is absent, so a template without one of
                // these methods leaves that field null.
                _GetLogicalNamesMethod = subassemblyType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = subassemblyType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = subassemblyType.GetMethod("GetOutputParameters");

                // Initialize proxy instance.
                _subassemblyProxy = System.Activator.CreateInstance(subassemblyType);
            }
            catch (System.Exception)
            {
                throw;
            }
            
        }
        #endregion

        #region Method compiling logic
        /// <summary>
        /// Compile and generate dll.
        /// </summary>
        /// <param name="sourceCodes">The CS codes</param>
        /// <param name="assembliesReferenced">The assemblies referenced</param>
        /// <param name="outputDLLPath">The absolute output dll path</param>
        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // Compile cs codes into one dll
            System.CodeDom.Compiler.CompilerParameters compilerParams = new System.CodeDom.Compiler.CompilerParameters(assembliesReferenced, outputDLLPath, true);
            // The third constructor argument already requests debug info; this ensures a library,
            // not an exe, is produced.
            compilerParams.GenerateExecutable = false;
            
            using (Microsoft.CSharp.CSharpCodeProvider csProvider = new Microsoft.CSharp.CSharpCodeProvider())
            {
                System.CodeDom.Compiler.CompilerResults results = csProvider.CompileAssemblyFromSource(compilerParams, sourceCodes);
                
                // Error handling
                if (results.Errors.HasErrors)
                {
                    // Thrown out of the static constructor, this surfaces as
                    // TypeInitializationException and disables the type for the rest of the app
                    // domain.
                    throw new System.ApplicationException("Failed to compile assembly from source!" + string.Join(System.Environment.NewLine, System.Linq.Enumerable.Cast<System.CodeDom.Compiler.CompilerError>(results.Errors)));
                }
            }
        }
        #endregion
        
        #region  Subassembly public methods

        /// <summary>
        /// An imitation of subassembly's draw method.
        /// </summary>
        public void Draw()
        {
            // All four wrappers share one static proxy instance and pass no arguments, so the
            // target methods must be parameterless; results are discarded.
            _DrawMethod.Invoke(_subassemblyProxy, null);
        }

        /// <summary>
        /// An imitation of subassembly's GetLogicalNames method.
        /// </summary>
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

#pragma warning restore 1591
