using System.Windows.Forms;

namespace Autodesk.Consulting.Civil3D.Drip
{
    /// <summary>
    /// The form's controls that the calculation classes read and write. frmDrip_Load assigns them.
    /// </summary>
    public static class Process
    {
        public static Label lblWarnings;
        public static Label lblAquaplaningResult;
        public static Label lblAquaplaningCalcs1;
        public static Label lblAquaplaningCalcs2;
        public static TextBox txtTerminator;
        public static TextBox txtIntersect;
        public static TextBox txtTextureDepth;
        public static TextBox txtLimit;
        public static TextBox txtIntensity;
        public static ComboBox cmbDesignSpeed;
    }
}
