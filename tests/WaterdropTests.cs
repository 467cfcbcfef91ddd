/*
 * Clicks the point button on a test drawing and reads the session's waterDrop field to check the
 * traced path point by point. The tests also read the screen log for the transient shapes that are
 * added and erased. The expected heights fit the surface of each drawing. On the plane they drop
 * 0.04 for each unit of x, and on the channel drawing they follow z = 10 - 0.1x + 0.5y.
 */
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Consulting.Civil3D.Drip.Data;
using Xunit;

namespace Drip.Tests
{
    public class WaterdropTests
    {
        private static void AssertPath(DripSession session, params double[][] expected)
        {
            // Reads the traced points from the session's private waterDrop field.
            Point3d[] path = session.Field<Waterdrop>("waterDrop").Point3dListDrip.ToArray();
            Assert.Equal(expected.Length, path.Length);
            for (int i = 0; i < path.Length; i++)
            {
                // Compares X, Y and Z with a tolerance of 1e-6, so expected values such as 30/11
                // need not be exact.
                Assert.Equal(expected[i], new[] { path[i].X, path[i].Y, path[i].Z }, (a, b) => System.Math.Abs(a - b) < 1e-6);
            }
        }

        [Fact]
        public void PickOnAPlaneRunsDownItsFallLineToTheEdgeReplacingThePathBefore()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                // The pick at 2,8 is followed by a pick at 2,5 and an empty line, so only the
                // second path should remain.
                session.Click("btnPoint", "2,8\n2,5\n\n");

                Assert.Equal("2.000", session.Text("txtCoordX"));
                Assert.Equal("5.000", session.Text("txtCoordY"));
                AssertPath(session, new[] { 2, 5, 9.92 }, new[] { 10, 5, 9.6 }, new[] { 20, 5, 9.2 });
                // The transient polyline is drawn at z 0, while the path itself keeps the surface
                // heights.
                Assert.Contains("AddTransient Polyline colour 5 (2.000,5.000,0.000) (10.000,5.000,0.000) (20.000,5.000,0.000)", session.Screen);
                // The path from the first pick at 2,8 is erased once the second pick replaces it.
                Assert.Contains("EraseTransient Polyline colour 5 (2.000,8.000,0.000)", session.Screen);
            }
        }

        [Fact]
        public void PickBesideAChannelReachesItAndRunsDownIt()
        {
            using (var session = new DripSession("channel.drawing"))
            {
                session.Click("btnPoint", "2,5\n\n");

                // Check with z = 10 - 0.1x + 0.5y. The pick (2,5) gives 12.3, (3,0) gives 9.7 and
                // (20,0) gives 8.0. The path then runs along y = 0, which is the channel.
                AssertPath(session, new[] { 2, 5, 12.3 }, new[] { 30.0 / 11, 15.0 / 11, 10 - 0.1 * 30 / 11 + 0.5 * 15 / 11 }, new[] { 3, 0, 9.7 }, new[] { 20, 0, 8.0 });
            }
        }

        [Fact]
        public void PickOffTheSurfaceDrawsARedCrossAndNoPath()
        {
            using (var session = new DripSession("plane.drawing"))
            {
                session.Click("btnPoint", "50,50\n\n");

                // A pick outside the surface leaves the waterdrop invalid.
                Assert.False(session.Field<Waterdrop>("waterDrop").IsValid);
                // The cross is drawn as a colour 1 circle at the pick point, and no polyline is
                // drawn at all.
                Assert.Contains("AddTransient Circle colour 1 (50.000,50.000,0.000)", session.Screen);
                Assert.DoesNotContain("AddTransient Polyline", session.Screen);
            }
        }
    }
}
