using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

using Autodesk.Consulting.Civil3D.Drip;

// This line is not mandatory, but improves loading performances
[assembly: CommandClass(typeof(Autodesk.Consulting.Civil3D.Drip.Commands))]

namespace Autodesk.Consulting.Civil3D.Drip
{
    // This class is instantiated by AutoCAD for each document when
    // a command is called by the user the first time in the context
    // of a given document. In other words, non static data in this class
    // is implicitly per-document!
    public class Commands
    {
        /// <summary>
        /// Static, so shared by every document in the session. It is raised once and never lowered
        /// in this file, so after the first call the command returns without showing anything.
        /// </summary>
        public static int counter = 0;
        // The CommandMethod attribute can be applied to any public  member 
        // function of any public class.
        // The function should take no arguments and return nothing.
        // If the method is an intance member then the enclosing class is 
        // intantiated for each document. If the member is a static member then
        // the enclosing class is NOT intantiated.
        //
        // NOTE: CommandMethod has overloads where you can provide helpid and
        // context menu.

        [CommandMethod("Drip", CommandFlags.Session)]
        public void CmdDrip()
        {
            // Stays unassigned when the command returns early, which is why showing the form sits
            // after the branch.
            frmDrip drip;
            if (counter == 0)
            {
                drip = new frmDrip();
                counter += 1;
            }
            else
            {
                // A second call, from any document, shows no new window and leaves the existing
                // one as it is.
                return;
            }

            // Modeless, so the command returns at once while the window stays open; the Session
            // flag lets the command run in the application context rather than a document's.
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(drip);
        }
    }
}
