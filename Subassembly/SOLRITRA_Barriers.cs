using System;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Windows.Forms;

namespace Subassembly
{
	/// <summary>
	/// Forwards Draw and the parameter and name requests to a type in a helper library that is
	/// compiled from a template and loaded once, in the static constructor.
	/// </summary>
	internal class SOLRITRA_Barriers
	{
		static SOLRITRA_Barriers()
		{
			_SubassemblyProxy = null;
			_DrawMethod = null;
			_GetLogicalNamesMethod = null;
			_GetInputParametersMethod = null;
			_GetOutputParametersMethod = null;
			//proxy dll location
			string localFolder = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			string proxyDllPath = System.IO.Path.Combine(localFolder, "78d3d05a41964b35afa675789578c7de_Proxy.dll");//use subassembly guid as proxy dll name to make it unique
			
			//proxy dll template file location
			string appFolder = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
			string templateFilePath = System.IO.Path.Combine(appFolder, "ProxyDllTemplate.tpl");
			
			// If the library exists but the template does not, the existing library is loaded.
			bool needCompileAgain = false;
			
			if (System.IO.File.Exists(proxyDllPath) == false)
				needCompileAgain = true;
			else if(System.IO.File.Exists(templateFilePath))
			{
				//See if template file is newer than the proxy dll file
				DateTime lastDateDllFile = System.IO.File.GetLastWriteTime(proxyDllPath);
				DateTime lastDateTemplate = System.IO.File.GetLastWriteTime(templateFilePath);
				// Only the write times are compared, so a template edited without a newer
				// timestamp leaves the existing library in use.
				if(lastDateDllFile < lastDateTemplate)
					needCompileAgain = true;
			}

			// The old file is deleted before compiling, so if compilation fails no stale library
			// is left to load.
			if (needCompileAgain)
			{
				string sourceCodesTemplate = System.IO.File.ReadAllText(templateFilePath);
				//replace template strings
				string sourceCodes = sourceCodesTemplate.Replace("%SubassemblyClassName_Proxy%", "SOLRITRA_Barriers"); 
				sourceCodes = sourceCodes.Replace("%XamlFileName_Proxy%", "78d3d05a41964b35afa675789578c7de"); 
				sourceCodes = sourceCodes.Replace("%Version_Proxy%", "12.0.842.0"); 
				
				//Compile dll
				string dll1 = "System.Windows.Forms.dll";
				string dll2 = "Microsoft.CSharp.dll";
				string dll3 = "System.dll";
				string[] assemblies =  { dll1, dll2, dll3 };
				if(System.IO.File.Exists(proxyDllPath))
					System.IO.File.Delete(proxyDllPath);
				CompileCodes(sourceCodes, assemblies, proxyDllPath);
			}		
		
			//load the proxy dll and init
			InitializeMethods(proxyDllPath);
		}
		
		/// <summary>
		/// Throws ApplicationException when the source has errors; the provider is disposed whether
		/// or not compilation succeeds.
		/// </summary>
		static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
		{			
			//Parameters for Compiling 
			CompilerParameters compilerparams = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
			compilerparams.GenerateExecutable = false;
			
			Microsoft.CSharp.CSharpCodeProvider cs = new Microsoft.CSharp.CSharpCodeProvider();
			CompilerResults results;
			try
			{
               results = cs.CompileAssemblyFromSource(compilerparams, sourceCodes);
			   if(results.Errors.HasErrors)
			   {
				   throw new System.ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<CompilerError>(results.Errors)));
			   }
			}
			finally
			{
				if(cs != null)
					cs.Dispose();
			}
		}

		/// <summary>
		/// Any failure while loading is thrown on out of the static constructor, with its cause, so
		/// Draw and the other forwarders are never reached without the proxy.
		/// </summary>
		static void InitializeMethods(string dllFile)
		{
			//Load some methods and default properties from the dll
			try
			{
				Assembly assembly = Assembly.LoadFrom(dllFile);
				// The type name must match the namespace and class that the template yields once
				// its class name is replaced.
				Type type = assembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.SOLRITRA_Barriers", true);
				_DrawMethod = type.GetMethod("Draw");
				_GetLogicalNamesMethod = type.GetMethod("GetLogicalNames");
				_GetInputParametersMethod = type.GetMethod("GetInputParameters");
				_GetOutputParametersMethod = type.GetMethod("GetOutputParameters");
				_SubassemblyProxy = System.Activator.CreateInstance(type);
			}
			catch(System.Exception)
			{
				throw;
			}
		}

		static object _SubassemblyProxy;
		static MethodInfo _DrawMethod;
		static MethodInfo _GetLogicalNamesMethod;
		static MethodInfo _GetInputParametersMethod;
		static MethodInfo _GetOutputParametersMethod;
		
		public void Draw()
		{
			_DrawMethod.Invoke(_SubassemblyProxy, null);
		}

		public void GetLogicalNames()
		{
			_GetLogicalNamesMethod.Invoke(_SubassemblyProxy, null);
		}

		public void GetOutputParameters()
		{
			_GetOutputParametersMethod.Invoke(_SubassemblyProxy, null);
		}

		public void GetInputParameters()
		{
			_GetInputParametersMethod.Invoke(_SubassemblyProxy, null);
		}
	}

}
