using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Consulting.Civil3D.Drip.Data
{
    /// <summary>
    /// The water film depth along the flow path (Gallaway, as Austroads uses it):
    /// d = 0.103 T^0.11 L^0.43 I^0.59 S^-0.42 - T, with T the texture depth (mm), L the flow path
    /// length in plan (m), I the rainfall intensity (mm/h) and S its slope (%).
    /// </summary>
    public class Aquaplane : TransientGraphics
    {
        private readonly Database db;

        public bool IsValid { get; private set; }
        public string Result { get; private set; }
        public string Calcs1 { get; private set; }
        public string Calcs2 { get; private set; }
        public List<AquaplaneSegment> AquaplaneSegments { get; } = new List<AquaplaneSegment>();

        public Aquaplane(Database db, WaterdropCalc waterdropCalc, frmDrip form)
        {
            this.db = db;
            double textureDepth = Convert.ToDouble(form.TextureDepth);
            double intensity = Convert.ToDouble(form.Intensity);
            double limit = Convert.ToDouble(form.Limit);
            List<Point3d> path = waterdropCalc.FlowPath;

            // Each segment's depth is that of the flow path from the start to the segment's end.
            double length = 0, fall = 0, slope = 0, depth = 0;
            for (int i = 1; i < path.Count; i++)
            {
                length += Math.Sqrt((path[i].X - path[i - 1].X) * (path[i].X - path[i - 1].X) + (path[i].Y - path[i - 1].Y) * (path[i].Y - path[i - 1].Y));
                fall = path[0].Z - path[i].Z;
                slope = fall / length * 100;
                depth = 0.103 * Math.Pow(textureDepth, 0.11) * Math.Pow(length, 0.43) * Math.Pow(intensity, 0.59) * Math.Pow(slope, -0.42) - textureDepth;
                AquaplaneSegments.Add(new AquaplaneSegment
                {
                    SegmentPt1 = path[i - 1],
                    SegmentPt2 = path[i],
                    Depth = depth,
                    SegmentColour = Color.FromColorIndex(ColorMethod.ByAci, (short)(depth <= limit ? 3 : 1))
                });
            }

            IsValid = fall > 0;
            if (!IsValid) { Process.lblWarnings.Text = "The flow path has no fall."; }
            Result = "Water film depth: " + depth.ToString("0.00") + " mm";
            Calcs1 = "L = " + length.ToString("0.000") + " m, fall = " + fall.ToString("0.000") + " m, S = " + slope.ToString("0.00") + " %";
            Calcs2 = "T = " + textureDepth + " mm, I = " + intensity + " mm/h";
        }

        public void AddTransientGraphicsSegments()
        {
            AddTransientGraphicsSegments(db, AquaplaneSegments, Color.FromColorIndex(ColorMethod.ByAci, 3), LineWeight.LineWeight050);
        }
    }
}
