/*
 * Builds, loads and forwards calls to a compiled proxy library. The static constructor rebuilds
 * the proxy DLL from a text template when the DLL is missing or older than the template, by
 * filling in three placeholders and compiling the result. It then loads the DLL, looks up four
 * methods by name and creates one shared proxy instance. The public instance methods only invoke
 * those cached methods on that shared instance, so every MathOperator object drives the same
 * proxy.
 */
using System;
using System.Reflection;
using System.IO;
using System.CodeDom.Compiler;
using System.Windows.Forms;

namespace Subassembly
{
   internal class MathOperator
   {
      #region Private Fields

      /// <summary>
      /// Created once in InitializeMethods and shared by all instances as the target of every
      /// Invoke below.
      /// </summary>
      private static object   _subassemblyProxy;
      /// <summary>
      /// Each of these four is found by name in InitializeMethods and serves the public method of
      /// the same name.
      /// </summary>
      private static MethodInfo   _DrawMethod;
      private static MethodInfo   _GetLogicalNamesMethod;
      private static MethodInfo   _GetInputParametersMethod;
      private static MethodInfo   _GetOutputParametersMethod;

      #endregion

      #region Class Constructor

      static MathOperator()
      {
         _subassemblyProxy = null;
         _DrawMethod = null;
         _GetLogicalNamesMethod = null;
         _GetInputParametersMethod = null;
         _GetOutputParametersMethod = null;

         // The proxy DLL sits next to this assembly, but the template is read from the host
         // executable's folder, and the two may differ.
         string currentDllPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
         string proxyDllFile = Path.Combine(currentDllPath, "ea2b11ffbef343a6bf1754f2220dc060_Proxy.dll");

         string assemblyLocation = Path.GetDirectoryName(Application.ExecutablePath);
         string proxyCodeTemplateFile = Path.Combine(assemblyLocation, "ProxyDllTemplate.tpl");

         // Rebuild when the DLL is missing, or when both files exist and the DLL was last written
         // before the template. For example, a DLL written at 10:00 and a template edited at 10:05
         // trigger a rebuild. An existing DLL with no template is kept.
         bool generateProxyDll = false;
         if (!File.Exists(proxyDllFile))
             generateProxyDll = true;
         else if (File.Exists(proxyCodeTemplateFile))
         {
             DateTime proxyDllLastWriteTime = File.GetLastWriteTime(proxyDllFile);
             DateTime proxyCodeLastWriteTime = File.GetLastWriteTime(proxyCodeTemplateFile);
             if (proxyDllLastWriteTime < proxyCodeLastWriteTime)
                 generateProxyDll = true;
         }

         if (generateProxyDll)
         {
             string proxyCodeString = File.ReadAllText(proxyCodeTemplateFile);

             string classNameToBeReplaced = "%SubassemblyClassName_Proxy%";
             string xamlFileToBeReplaced = "%XamlFileName_Proxy%";
             string versionToBeReplaced = "%Version_Proxy%";
             // Every occurrence of each placeholder is replaced with the class name, the DLL base
             // name and a version string.
             proxyCodeString = proxyCodeString.Replace(classNameToBeReplaced, "MathOperator");
             proxyCodeString = proxyCodeString.Replace(xamlFileToBeReplaced, "ea2b11ffbef343a6bf1754f2220dc060");
             proxyCodeString = proxyCodeString.Replace(versionToBeReplaced, "12.0.842.0");

             string System_Windows_Forms_dll = "System.Windows.Forms.dll";
             string Microsoft_CSharp_dll = "Microsoft.CSharp.dll";
             string System_dll = "System.dll";
             // The template code can rely only on types from these referenced assemblies.
             string[] referencedAssemblies = { System_Windows_Forms_dll, Microsoft_CSharp_dll, System_dll };

             // delete proxy dll file firstly
             if (File.Exists(proxyDllFile))
                 File.Delete(proxyDllFile);

             // A compile error throws here, so MathOperator fails type initialization and cannot
             // be used.
             CompileCodes(proxyCodeString, referencedAssemblies, proxyDllFile);
         }

         InitializeMethods(proxyDllFile);
      }

      private static void InitializeMethods(string dllFile)
      {
         try
         {
            // Any failure here is thrown on out of the static constructor, with its cause, so the
            // public methods never run without the proxy.
            Assembly proxyAssembly = Assembly.LoadFrom(dllFile);
            // Passing true makes GetType throw when the type is absent instead of returning null.
            Type type = proxyAssembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.MathOperator", true);
            _DrawMethod = type.GetMethod("Draw");
            _GetLogicalNamesMethod = type.GetMethod("GetLogicalNames");
            _GetInputParametersMethod = type.GetMethod("GetInputParameters");
            _GetOutputParametersMethod = type.GetMethod("GetOutputParameters");
            _subassemblyProxy = Activator.CreateInstance(type);
         }
         catch(Exception)
         { throw; }
      }

      private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
      {
         // Passing true asks for debug information; the assembly is written to the given path,
         // which the modification-time check above relies on.
         CompilerParameters cp = new CompilerParameters(assembliesReferenced, outputDLLPath, true);
         cp.GenerateExecutable = false;
         using (Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider())
         {
             // HasErrors ignores warnings, and the message lists each error on its own line.
             CompilerResults cr = provider.CompileAssemblyFromSource(cp, sourceCodes);
             if (cr.Errors.HasErrors) 
             { 
                 throw new System.ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<CompilerError>(cr.Errors))); 
             }
         }
      }
      #endregion

      #region Public Methods

      /// <summary>
      /// Needs the static constructor to have loaded the library; otherwise the class cannot be
      /// used.
      /// </summary>
      public void Draw()
      {
         _DrawMethod.Invoke(_subassemblyProxy, null);
      }

      /// <summary>
      /// Like the other three, this passes no arguments and discards any return value, so the proxy
      /// method must take no parameters.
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
