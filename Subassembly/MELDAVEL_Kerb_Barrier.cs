/*
 * Builds a library from a source template beside the host application when needed, loads it by
 * reflection, and forwards four parameterless calls to one shared instance of a type in it. The
 * static constructor decides whether to rebuild, fills in three placeholders in the template,
 * compiles it with CodeDOM and then calls InitializeMethods, which caches the method handles and
 * creates the instance. The public methods work only after that constructor succeeds, and all of
 * them use the same static instance.
 */
using System; using System.Collections.Generic;
  using System.Diagnostics; using System.IO;
  using System.Reflection; using System.Text;
namespace Subassembly { internal class MELDAVEL_Kerb_Barrier { private static object _subassemblyProxy;
    private static MethodInfo _DrawMethod;
    private static MethodInfo _GetLogicalNamesMethod;
    private static MethodInfo _GetInputParametersMethod;
    private static MethodInfo _GetOutputParametersMethod;
    static MELDAVEL_Kerb_Barrier() { _subassemblyProxy = null;
      _DrawMethod = null;
      _GetLogicalNamesMethod = null;
      _GetInputParametersMethod = null;
      _GetOutputParametersMethod = null;
      string currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
      string dllFile = Path.Combine(currentDir, "f59d6d09bd2c4feea2e2642ee5cfa619_Proxy.dll");
      string appDir = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
      string tplFile = Path.Combine(appDir, "ProxyDllTemplate.tpl");
      // The library is rebuilt when it is missing or when the template was written later than it.
      // If the library exists but the template does not, the existing library is kept as is.
      bool needToCreateProxyDll = false;
      if (!File.Exists(dllFile)) needToCreateProxyDll = true;
      else if (!File.Exists(tplFile)) needToCreateProxyDll = false;
      else { DateTime proxyDllDate = File.GetLastWriteTime(dllFile);
        DateTime templateDate = File.GetLastWriteTime(tplFile);
        if (proxyDllDate < templateDate) needToCreateProxyDll = true; }
      if (needToCreateProxyDll) {
        // If neither file exists, ReadAllText throws here, so the type cannot initialize.
        string sourceCodes = File.ReadAllText(tplFile);
        sourceCodes = sourceCodes.Replace("%SubassemblyClassName_Proxy%", "MELDAVEL_Kerb_Barrier");
        sourceCodes = sourceCodes.Replace("%XamlFileName_Proxy%", "f59d6d09bd2c4feea2e2642ee5cfa619");
        sourceCodes = sourceCodes.Replace("%Version_Proxy%", "12.0.842.0");
        string windowsFormsAssembly = "System.Windows.Forms.dll";
        string assemblyReferenced1 = "Microsoft.CSharp.dll";
        string assemblyReferenced2 = "System.dll";
        string[] assembliesReferenced = new string[3] { windowsFormsAssembly, assemblyReferenced1, assemblyReferenced2 };
        // The stale library is removed first so that the compiler writes a fresh file at the same
        // path.
        if (File.Exists(dllFile)) File.Delete(dllFile);
        CompileCodes(sourceCodes, assembliesReferenced, dllFile); }
      InitializeMethods(dllFile); }
    /// <summary>
    /// Any load failure is thrown on out of the static constructor, so the type cannot be used and
    /// the failure names its cause.
    /// </summary>
    private static void InitializeMethods(string dllFile) { try { Assembly assembly = Assembly.LoadFrom(dllFile);
        // Passing true makes GetType throw when the type is absent, instead of returning null.
        Type type = assembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.MELDAVEL_Kerb_Barrier", true);
        // GetMethod by name alone returns null when no public method matches, which surfaces later
        // as a NullReferenceException at Invoke. It throws AmbiguousMatchException when overloads
        // share the name.
        _DrawMethod = type.GetMethod("Draw");
        _GetLogicalNamesMethod = type.GetMethod("GetLogicalNames");
        _GetInputParametersMethod = type.GetMethod("GetInputParameters");
        _GetOutputParametersMethod = type.GetMethod("GetOutputParameters");
        _subassemblyProxy = Activator.CreateInstance(type); }
      catch (Exception) { throw; } }
    private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath) {
      // The third argument asks CodeDOM to emit debug information with the library it writes to
      // the output path.
      var cparams = new System.CodeDom.Compiler.CompilerParameters(assembliesReferenced, outputDLLPath, true);
      cparams.GenerateExecutable = false;
      using (var provider = new Microsoft.CSharp.CSharpCodeProvider()) {
        var cr = provider.CompileAssemblyFromSource(cparams, sourceCodes);
        // Each compiler error is joined on its own line, so the exception message lists all of
        // them.
        if (cr.Errors.HasErrors) throw new ApplicationException("Failed to compile assembly from source!" + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<System.CodeDom.Compiler.CompilerError>(cr.Errors))); } }
    /// <summary>
    /// Null arguments match only parameterless targets. An exception thrown by the target arrives
    /// wrapped in TargetInvocationException, and any return value is discarded.
    /// </summary>
    public void Draw() { _DrawMethod.Invoke(_subassemblyProxy, null); }
    public void GetLogicalNames() { _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null); }
    public void GetOutputParameters() { _GetOutputParametersMethod.Invoke(_subassemblyProxy, null); }
    public void GetInputParameters() { _GetInputParametersMethod.Invoke(_subassemblyProxy, null); } } } //namespace Subassembly
