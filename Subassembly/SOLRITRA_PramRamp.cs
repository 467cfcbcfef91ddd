/*
 * Wraps a generated proxy assembly. On first use of the class, the static constructor makes sure a
 * compiled proxy DLL sits beside this assembly. It rebuilds that DLL from a text template when the
 * DLL is missing or older than the template, then loads it, looks up four methods by name and
 * creates one proxy instance. The instance methods only forward to that shared instance through
 * reflection, so every object of this class drives the same proxy.
 */
namespace Subassembly
{
	using System;
	using System.CodeDom.Compiler;
	using System.Reflection;

	internal class SOLRITRA_PramRamp
	{
        /// <summary>
        /// Single proxy object shared by all instances; it is set at the end of InitializeMethods,
        /// after the method lookups succeed.
        /// </summary>
        private static object _subassemblyProxy;

        private static MethodInfo _DrawMethod;
        private static MethodInfo _GetLogicalNamesMethod;
        private static MethodInfo _GetInputParametersMethod;
        private static MethodInfo _GetOutputParametersMethod;

        static SOLRITRA_PramRamp()
        {
            _subassemblyProxy = null;

            _DrawMethod = null;
            _GetLogicalNamesMethod = null;
            _GetInputParametersMethod = null;
            _GetOutputParametersMethod = null;

            // The proxy DLL is kept next to this assembly, while the template is read from the
            // running executable's folder, so the two folders can differ.
            string currentFolderPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string dllPath = System.IO.Path.Combine(currentFolderPath, "412f2a7b3c734df891d27156a3d4d790_Proxy.dll");

            // Get DLL Generation Template.
            string applicationFolder = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            string templateFilePath = System.IO.Path.Combine(applicationFolder, "ProxyDllTemplate.tpl");

            bool bNeedCreate = false;

            // The DLL is rebuilt when it is absent, or when the template exists and was written
            // later. For example, a DLL older than the template's last edit is rebuilt, while an
            // existing DLL with no template beside the executable is kept as is.
            if (!System.IO.File.Exists(dllPath))
                bNeedCreate = true;
            else
            {
                if (System.IO.File.Exists(templateFilePath))
                {
                    System.DateTime dllLastWriteTime = System.IO.File.GetLastWriteTime(dllPath);
                    System.DateTime templateFileLastWriteTime = System.IO.File.GetLastWriteTime(templateFilePath);

                    if (dllLastWriteTime < templateFileLastWriteTime)
                        bNeedCreate = true;
                }
            }

            // When the DLL is absent the template must exist, otherwise ReadAllText throws and
            // type initialization fails.
            if (bNeedCreate)
            {
                // Open and read the template file
                string sourceCodes = System.IO.File.ReadAllText(templateFilePath);
                // Fills the template placeholders with this class's name, the base name used for
                // the DLL file and a version string.
                sourceCodes = sourceCodes.Replace("%SubassemblyClassName_Proxy%", "SOLRITRA_PramRamp");
                sourceCodes = sourceCodes.Replace("%XamlFileName_Proxy%", "412f2a7b3c734df891d27156a3d4d790");
                sourceCodes = sourceCodes.Replace("%Version_Proxy%", "12.0.842.0");

                string winFormsDLLPath = "System.Windows.Forms.dll";
                string compilerDLLPath = "Microsoft.CSharp.dll";
                string systemDLLPath = "System.dll";

                string[] assembliesReferenced = { winFormsDLLPath, compilerDLLPath,  systemDLLPath };

                // Delete the dll file if existed
                if (System.IO.File.Exists(dllPath))
                    System.IO.File.Delete(dllPath);

                // The old DLL was removed just above. A compile error throws from here, so
                // InitializeMethods is skipped and the class fails to initialize.
                CompileCodes(sourceCodes, assembliesReferenced, dllPath);
            }

            // Initialize the methods
            InitializeMethods(dllPath);
        }

        static void InitializeMethods(string dllFile)
        {
            // Any failure while loading, finding the type or creating the instance is thrown on out
            // of the static constructor, with its cause.
            try
            {
                // Load the dll file
                Assembly dllAssembly = Assembly.LoadFrom(dllFile);

                // Get the Subassembly proxy type.
                Type dllType = dllAssembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.SOLRITRA_PramRamp", true);

                // These lookups go by name only; GetMethod returns null when no public method has
                // that name, and that field then stays null.
                _DrawMethod = dllType.GetMethod("Draw");
                _GetLogicalNamesMethod = dllType.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = dllType.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = dllType.GetMethod("GetOutputParameters");

                
                // Create an instance of the subassembly.
                _subassemblyProxy = Activator.CreateInstance(dllType);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The third argument asks for debug information; the next line makes the output a
            // library rather than an executable.
            CompilerParameters parameters = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
            parameters.GenerateExecutable = false;

            using (Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider())
            {
                CompilerResults results = provider.CompileAssemblyFromSource(parameters, sourceCodes);

                // All compiler errors are joined, one per line, into the exception message.
                if (results.Errors.HasErrors)
                { 
                    throw new System.ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<CompilerError>(results.Errors)));
                }
            }
        }

        /// <summary>
        /// Calls the proxy's Draw with no arguments and discards any return value; an exception
        /// inside the target arrives wrapped in TargetInvocationException.
        /// </summary>
        public void Draw()
        {
            _DrawMethod.Invoke(_subassemblyProxy, null);
        }
        /// <summary>
        /// Same forwarding pattern as Draw, which the following two methods also use.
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

	}
}
