using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Consulting.Civil3D.Drip;
using Autodesk.Consulting.Civil3D.Drip.XML;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Drip.Tests
{
    /// <summary>
    /// A drawing of tests/Drawings opened in the host stand-in and the Drip command run in it, with
    /// the command line and the screen read from the console.
    /// </summary>
    public sealed class DripSession : IDisposable
    {
        public static readonly string Drawings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drawings");
        private readonly StringWriter screen = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public DripSession(string drawing, bool keepXml = false)
        {
            if (!keepXml)
            {
                // As in a new session of the host: no Drip.xml yet, and no records read.
                File.Delete(XMLUtils.xmlFileName);
                XMLUtils.dwgs = null;
            }
            Document = Application.DocumentManager.Open(Path.Combine(Drawings, drawing), false);
            Console.SetOut(screen);
            new Commands().CmdDrip();
            Form = System.Windows.Forms.Application.OpenForms.OfType<frmDrip>().Single();
        }

        public Autodesk.AutoCAD.ApplicationServices.Document Document { get; }
        public frmDrip Form { get; }

        /// <summary>What the command line and the screen printed so far.</summary>
        public string Screen => screen.ToString();

        public T Get<T>(string name) where T : Control
        {
            return (T)Form.Controls.Find(name, true).Single();
        }

        public string Text(string name) => Get<Control>(name).Text;

        /// <summary>A private field of the form, such as the waterdrop that it drew.</summary>
        public T Field<T>(string name)
        {
            return (T)typeof(frmDrip).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        /// <summary>Picks the start point and the terminator and fills in the inputs.</summary>
        public void Prepare(string point, string terminator, string textureDepth, string intensity)
        {
            Click("btnPoint", point + "\n\n");
            Click("btnTerminator", terminator);
            Get<TextBox>("txtTextureDepth").Text = textureDepth;
            Get<TextBox>("txtIntensity").Text = intensity;
        }

        /// <summary>Clicks the button with the command line's answers.</summary>
        public void Click(string button, string answers = "")
        {
            Console.SetIn(new StringReader(answers));
            Get<Button>(button).PerformClick();
        }

        public void Dispose()
        {
            Form.Close();
            Console.SetOut(console);
        }
    }
}
