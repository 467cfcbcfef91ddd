/*
 * Tests the aquaplaning part of the Drip window through DripSession on
 * tests/Drawings/plane.drawing. They check the result labels and their colour, the segments the
 * screen prints, the warnings for bad input, the inputs restored from the saved record, and the
 * workbook report. Each test opens a session, which deletes the saved record unless keepXml is
 * set. It picks the start point and the terminator by feeding answers to the console, then reads
 * the form's controls and the console text. Closing the session closes the window, and that is
 * when the last drawings are erased.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.Consulting.Civil3D.Drip.Data;
using ClosedXML.Excel;
using Xunit;

namespace Drip.Tests
{
    public class AquaplaningTests
    {
        // On the plane of tests/Drawings/plane.drawing from (2,5) to the feature line at x = 15: a
        // flow path of 13 m falling 0.52 m (4%), with T = 0.5 mm and I = 300 mm/h.
        private static readonly double Depth = 0.103 * Math.Pow(0.5, 0.11) * Math.Pow(13, 0.43) * Math.Pow(300, 0.59) * Math.Pow(4, -0.42) - 0.5;

        /// <summary>
        /// Counts literal occurrences of line; Regex.Escape keeps the parentheses and dots of
        /// printed points from being read as pattern syntax.
        /// </summary>
        private static int Count(string screen, string line) => Regex.Matches(screen, Regex.Escape(line)).Count;

        [Fact]
        public void DripGivesTheWaterFilmDepthColouredByTheLimitAndErasesEachDrawingOnce()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                session.Prepare("2,5", "Edge\n", "0.5", "300");
                session.Click("btnDrip");

                Assert.Equal("Water film depth: " + Depth.ToString("0.00") + " mm", session.Text("lblAquaplaningResult"));
                Assert.Equal("L = 13.000 m, fall = 0.520 m, S = 4.00 %", session.Text("lblAquaplaningCalcs1"));
                Assert.Equal("T = 0.5 mm, I = 300 mm/h", session.Text("lblAquaplaningCalcs2"));
                Assert.Equal(Color.ForestGreen, session.Get<Label>("lblAquaplaningResult").ForeColor);
                // Colour is the AutoCAD Color Index, where 3 is green and 1 is red. The path falls
                // 0.04 per metre, so z goes from 9.92 at x = 2 to 9.60 at x = 10 and 9.40 at x =
                // 15.
                Assert.Contains("AddTransient Line colour 3 (10.000,5.000,9.600) (15.000,5.000,9.400)", session.Screen);

                // 80 km/h sets the limit to 4 mm, which the depth at the end exceeds.
                session.Get<ComboBox>("cmbDesignSpeed").SelectedItem = 80;
                session.Click("btnDrip");

                Assert.Equal(Color.IndianRed, session.Get<Label>("lblAquaplaningResult").ForeColor);
                // On the second run the path is split at x = 10, and only the stretch from there
                // to the terminator is drawn red.
                Assert.Contains("AddTransient Line colour 3 (2.000,5.000,9.920) (10.000,5.000,9.600)", session.Screen);
                Assert.Contains("AddTransient Line colour 1 (10.000,5.000,9.600) (15.000,5.000,9.400)", session.Screen);
                // A count of exactly 1 checks that nothing is erased twice. The first run's green
                // end segment goes when Drip runs again, and the polyline is erased once by this
                // point.
                Assert.Equal(1, Count(session.Screen, "EraseTransient Line colour 3 (10.000,5.000,9.600) (15.000,5.000,9.400)"));
                Assert.Equal(1, Count(session.Screen, "EraseTransient Polyline"));

                session.Form.Close();
                // The red segment of the last run is erased only when the window closes. The
                // polyline count stays at 1 across the close.
                Assert.Equal(1, Count(session.Screen, "EraseTransient Line colour 1 (10.000,5.000,9.600) (15.000,5.000,9.400)"));
                Assert.Equal(1, Count(session.Screen, "EraseTransient Polyline"));
            }
        }

        [Theory]
        [InlineData("0", "0.5", "50", "Intersection Number")]
        [InlineData("one", "0.5", "50", "Intersection Number")]
        [InlineData("1", "0", "50", "Texture depth")]
        [InlineData("1", "0.5", "", "Rainfall Intensity")]
        public void DripWarnsOfTheFirstWrongInput(string intersection, string textureDepth, string intensity, string warning)
        {
            using (var session = new DripSession("plane.drawing"))
            {
                session.Prepare("2,5", "Edge\n", textureDepth, intensity);
                session.Get<TextBox>("txtIntersection").Text = intersection;
                session.Click("btnDrip");

                Assert.StartsWith(warning, session.Text("lblWarnings"));
                Assert.DoesNotContain("AddTransient Line", session.Screen);
            }
        }

        [Fact]
        public void DripWarnsWhereThePathCrossesTheTerminatorFewerTimesThanAsked()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                session.Prepare("2,5", "Edge\n", "0.5", "50");
                session.Get<TextBox>("txtIntersection").Text = "2";
                session.Click("btnDrip");

                Assert.Contains("crosses the terminator 1 time(s)", session.Text("lblWarnings"));
                Assert.Equal("", session.Text("lblAquaplaningResult"));

                // A start point off the surface has no path, so nothing crosses the terminator.
                session.Click("btnPoint", "50,50\n\n");
                // The start point is picked again at 50,50 before Drip is rerun, so the warning
                // reports 0 crossings.
                session.Click("btnDrip");
                Assert.Contains("crosses the terminator 0 time(s)", session.Text("lblWarnings"));
            }
        }

        [Fact]
        public void InputsSavedByDripAreRestoredWhenTheWindowOpensAgain()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                session.Prepare("2,5", "Edge\n", "0.6", "70");
                session.Get<CheckBox>("chkFriction").Checked = true;
                session.Click("btnDrip");
            }
            using (var session = new DripSession("plane.drawing", keepXml: true))
            {
                Assert.Equal("2.000", session.Text("txtCoordX"));
                Assert.Equal("0.6", session.Text("txtTextureDepth"));
                Assert.Equal("70", session.Text("txtIntensity"));
                Assert.True(session.Get<CheckBox>("chkFriction").Checked);
            }
        }

        [Fact]
        public void ReportWritesTheInputsTheResultAndEachSegmentBesideTheDrawing()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                session.Prepare("2,5", "Edge\n", "0.5", "300");
                session.Click("btnDrip");
                session.Click("btnReport");

                string report = Path.Combine(DripSession.Drawings, "plane.xlsx");
                Assert.Contains("written to " + report, session.Screen);
                using (var workbook = new XLWorkbook(report))
                {
                    IXLWorksheet sheet = workbook.Worksheet(1);
                    string[] cells = sheet.CellsUsed().Select(c => c.GetString()).ToArray();
                    Assert.Contains("S->Edge", cells);
                    Assert.Contains("0.5", cells);
                    Assert.Contains("300", cells);
                    Assert.Contains(session.Text("lblAquaplaningResult"), cells);
                    Assert.Contains(session.Text("lblAquaplaningCalcs1"), cells);
                    double[] depths = sheet.Column(7).CellsUsed().Skip(1).Select(c => c.GetDouble()).ToArray();
                    Assert.Equal(session.Field<Aquaplane>("aquaplane").AquaplaneSegments.Select(s => s.Depth), depths, (a, b) => Math.Abs(a - b) < 1e-9);
                }
            }
        }
    }
}
