using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Consulting.Civil3D.Drip.Data
{
    /// <summary>
    /// The flow path: the waterdrop's path from its start to its Nth crossing, in plan, with the
    /// terminator, ending there at the waterdrop's elevation.
    /// </summary>
    public class WaterdropCalc
    {
        public bool IsValid { get; private set; }
        public List<Point3d> FlowPath { get; } = new List<Point3d>();

        public WaterdropCalc(Polyline3d waterdrop, Polyline3d featureline, int intersectionNumber)
        {
            List<Point3d> drop = GetVertices(waterdrop);
            List<Point3d> terminator = GetVertices(featureline);
            int crossings = 0;
            Point3d? lastCrossing = null;
            // A waterdrop with no path (a red cross) has no crossings.
            FlowPath.AddRange(drop.GetRange(0, Math.Min(1, drop.Count)));
            for (int i = 1; i < drop.Count; i++)
            {
                // The crossings on this segment, in order along it.
                List<double> along = new List<double>();
                for (int j = 1; j < terminator.Count; j++)
                {
                    double? t = Crossing(drop[i - 1], drop[i], terminator[j - 1], terminator[j]);
                    if (t != null) { along.Add(t.Value); }
                }
                along.Sort();
                foreach (double t in along)
                {
                    Point3d crossing = new Point3d(
                        drop[i - 1].X + (drop[i].X - drop[i - 1].X) * t,
                        drop[i - 1].Y + (drop[i].Y - drop[i - 1].Y) * t,
                        drop[i - 1].Z + (drop[i].Z - drop[i - 1].Z) * t);
                    // A crossing at a vertex is found on both segments that meet there.
                    if (lastCrossing != null && lastCrossing.Value.DistanceTo(crossing) < 1e-9) { continue; }
                    lastCrossing = crossing;
                    crossings++;
                    if (crossings == intersectionNumber)
                    {
                        FlowPath.Add(crossing);
                        IsValid = true;
                        return;
                    }
                }
                FlowPath.Add(drop[i]);
            }
            Process.lblWarnings.Text = "The flow path crosses the terminator " + crossings + " time(s): intersection " + intersectionNumber + " not found.";
        }

        private static List<Point3d> GetVertices(Polyline3d polyline)
        {
            List<Point3d> vertices = new List<Point3d>();
            for (double param = polyline.StartParam; param <= polyline.EndParam; param++)
            {
                vertices.Add(polyline.GetPointAtParameter(param));
            }
            return vertices;
        }

        /// <summary>
        /// Where, in plan, segment ab crosses segment cd, as a fraction of ab; null where they do not.
        /// </summary>
        private static double? Crossing(Point3d a, Point3d b, Point3d c, Point3d d)
        {
            double rx = b.X - a.X, ry = b.Y - a.Y, sx = d.X - c.X, sy = d.Y - c.Y;
            double denominator = rx * sy - ry * sx;
            if (Math.Abs(denominator) < 1e-12) { return null; }
            double t = ((c.X - a.X) * sy - (c.Y - a.Y) * sx) / denominator;
            double u = ((c.X - a.X) * ry - (c.Y - a.Y) * rx) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1) { return null; }
            return t;
        }
    }
}
