// Stand-in for Subassembly Composer's ProxyDllTemplate.tpl: each method prints one line naming the
// subassembly class, its xaml file and its version, and the method called.
namespace Autodesk.SubassemblyComposer.CivilRuntime
{
    public class %SubassemblyClassName_Proxy%
    {
        public void Draw() { Print("Draw"); }
        public void GetLogicalNames() { Print("GetLogicalNames"); }
        public void GetInputParameters() { Print("GetInputParameters"); }
        public void GetOutputParameters() { Print("GetOutputParameters"); }

        private static void Print(string method)
        {
            System.Console.WriteLine("%SubassemblyClassName_Proxy% %XamlFileName_Proxy% %Version_Proxy% " + method);
        }
    }
}
