namespace Autodesk.Consulting.Civil3D.Drip.Utils
{
    /// <summary>
    /// Checks the form's inputs, through Process, each time Valid is read. The first input that
    /// fails puts its warning in the warnings label.
    /// </summary>
    public class Validations
    {
        public Validations(frmDrip form)
        {
        }

        public bool Valid
        {
            get
            {
                string warning = null;
                if (!int.TryParse(Process.txtIntersect.Text, out int intersection) || intersection < 1)
                {
                    warning = "Intersection Number must be a whole number of 1 or more.";
                }
                else if (!double.TryParse(Process.txtTextureDepth.Text, out double textureDepth) || textureDepth <= 0)
                {
                    warning = "Texture depth must be a number above 0.";
                }
                else if (!double.TryParse(Process.txtIntensity.Text, out double intensity) || intensity <= 0)
                {
                    warning = "Rainfall Intensity must be a number above 0.";
                }
                if (warning != null) { Process.lblWarnings.Text = warning; }
                return warning == null;
            }
        }
    }
}
