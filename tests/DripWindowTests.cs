/*
 * Tests the Drip window's lifecycle and its link with the saved XML record. The checks cover one
 * window at a time, the lists filled on opening, the record written or restored for each drawing,
 * the limit set by speed and friction, and the surface a point is picked on. ReadXml and WriteXml
 * use the same XmlSerializer of List<DrawingXML> on XMLUtils.xmlFileName. That lets a test seed
 * the record before a session opened with keepXml and inspect it after the session closes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.Consulting.Civil3D.Drip;
using Autodesk.Consulting.Civil3D.Drip.XML;
using Xunit;

namespace Drip.Tests
{
    public class DripWindowTests
    {
        /// <summary>
        /// Counts every open frmDrip in the whole application, not just the session's own form.
        /// </summary>
        private static int OpenDripWindows => System.Windows.Forms.Application.OpenForms.OfType<frmDrip>().Count();

        [Fact]
        public void DripOpensOneWindowUntilItIsClosed()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                Assert.True(session.Form.Visible);
                // Running the command again while the window is open must not add a second window.
                // Disposing the session closes it, so the count drops to 0 and a new session can
                // open one again.
                new Commands().CmdDrip();
                Assert.Equal(1, OpenDripWindows);
            }
            Assert.Equal(0, OpenDripWindows);
            using (new DripSession("plane.drawing"))
            {
                Assert.Equal(1, OpenDripWindows);
            }
        }

        [Fact]
        public void OpeningListsTheTinSurfacesAndTheSpeedsAndCreatesTheRecord()
        {
            // Only the names Plane and Other are listed. Speeds run from 30 to 120 in steps of 10,
            // with 30 selected, which gives a limit of 5 and an intersection number of 1.
            using (var session = new DripSession("plane.drawing"))
            {
                Assert.Equal(new[] { "Plane", "Other" }, session.Get<ComboBox>("cmbSurface").Items.Cast<string>());
                Assert.Equal(new[] { 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 }, session.Get<ComboBox>("cmbDesignSpeed").Items.Cast<int>());
                Assert.Equal("30", session.Get<ComboBox>("cmbDesignSpeed").SelectedItem.ToString());
                Assert.Equal("5", session.Text("txtLimit"));
                Assert.Equal("1", session.Text("txtIntersection"));
            }
            // The record is keyed by the drawing's full path and is read after the session is
            // disposed, so it holds the defaults shown on opening.
            DrawingXML record = ReadXml().Single(d => d.DrawingName == Path.Combine(DripSession.Drawings, "plane.drawing"));
            Assert.Equal("1", record.Intersection);
            Assert.False(record.Friction);
        }

        [Fact]
        public void OpeningRestoresThisDrawingsRecordAndAddsOneWhereThereIsNone()
        {
            // Limit is saved empty. The 4 expected below therefore comes from speed 70 with
            // friction, not from the record.
            var saved = new DrawingXML
            {
                DrawingName = Path.Combine(DripSession.Drawings, "plane.drawing"),
                XCoord = "2.000", YCoord = "5.000", Terminator = "", Intersection = "2",
                TextureDepth = "0.7", Intensity = "80", DesignSpeed = "70", Limit = "", Friction = true,
            };
            WriteXml(new List<DrawingXML> { saved });
            using (var session = new DripSession("plane.drawing", keepXml: true))
            {
                Assert.Equal("2.000", session.Text("txtCoordX"));
                Assert.Equal("5.000", session.Text("txtCoordY"));
                Assert.Equal("2", session.Text("txtIntersection"));
                Assert.Equal("0.7", session.Text("txtTextureDepth"));
                Assert.Equal("80", session.Text("txtIntensity"));
                Assert.Equal("70", session.Get<ComboBox>("cmbDesignSpeed").SelectedItem.ToString());
                Assert.True(session.Get<CheckBox>("chkFriction").Checked);
                Assert.Equal("4", session.Text("txtLimit"));
            }

            using (var session = new DripSession("channel.drawing", keepXml: true))
            {
                // channel.drawing has no record, so opening it adds one, giving two records. It
                // also makes XMLUtils.dwg that drawing's record, with the default intersection
                // number 1.
                Assert.Equal(Path.Combine(DripSession.Drawings, "channel.drawing"), XMLUtils.dwg.DrawingName);
                Assert.Equal("1", session.Text("txtIntersection"));
                Assert.Equal(2, XMLUtils.dwgs.Count);
            }
        }

        [Theory]
        [InlineData(70, false, "5")]
        [InlineData(70, true, "4")]
        [InlineData(80, false, "4")]
        public void DesignSpeedAndFrictionSetTheLimit(int speed, bool friction, string limit)
        {
            using (var session = new DripSession("plane.drawing"))
            {
                session.Get<ComboBox>("cmbDesignSpeed").SelectedItem = speed;
                session.Get<CheckBox>("chkFriction").Checked = friction;
                Assert.Equal(limit, session.Text("txtLimit"));
            }
        }

        [Fact]
        public void ChoosingAnotherSurfaceMakesItTheSurfaceInUse()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                // Other is chosen before 105,5 is picked. The test expects a Polyline transient
                // and no Circle on screen after the pick.
                session.Get<ComboBox>("cmbSurface").SelectedItem = "Other";
                session.Click("btnPoint", "105,5\n\n");
                Assert.Contains("AddTransient Polyline", session.Screen);
                Assert.DoesNotContain("AddTransient Circle", session.Screen);
            }
        }

        /// <summary>
        /// Reads the whole record file. StreamReader throws if the file does not exist, so a
        /// session must have written it first.
        /// </summary>
        internal static List<DrawingXML> ReadXml()
        {
            using (var file = new StreamReader(XMLUtils.xmlFileName))
            {
                return (List<DrawingXML>)new XmlSerializer(typeof(List<DrawingXML>)).Deserialize(file);
            }
        }

        /// <summary>
        /// Overwrites the record file with exactly these records.
        /// </summary>
        private static void WriteXml(List<DrawingXML> records)
        {
            using (var file = new StreamWriter(XMLUtils.xmlFileName))
            {
                new XmlSerializer(typeof(List<DrawingXML>)).Serialize(file, records);
            }
        }
    }
}
