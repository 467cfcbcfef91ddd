/*
 * Asks the user to pick the terminator, keeps the prompt result in a static field, and checks in a
 * read-only transaction that the object is a site feature line or a corridor. Any failure writes a
 * warning to the shared warnings label and returns false.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Consulting.Civil3D.Drip.Utils
{
    public static class SelectionUtils
    {
        /// <summary>
        /// The terminator picked last.
        /// </summary>
        public static PromptEntityResult resFL;

        /// <summary>
        /// Asks for the terminator: true where a site feature line or a corridor is picked.
        /// </summary>
        public static bool SelectValidFeatureLine()
        {
            // resFL is set before the status check, so it holds the latest prompt even when the
            // pick was cancelled or failed.
            resFL = frmDrip.ed.GetEntity(new PromptEntityOptions("\nSelect the terminator (site feature line or corridor): "));
            if (resFL.Status != PromptStatus.OK)
            {
                Process.lblWarnings.Text = "No terminator selected.";
                return false;
            }
            using (Transaction tr = frmDrip.acDBDoc.TransactionManager.StartTransaction())
            {
                DBObject obj = tr.GetObject(resFL.ObjectId, OpenMode.ForRead);
                tr.Commit();
                if (obj is FeatureLine || obj is Corridor) { return true; }
            }
            Process.lblWarnings.Text = "The terminator must be a site feature line or a corridor.";
            return false;
        }
    }
}
