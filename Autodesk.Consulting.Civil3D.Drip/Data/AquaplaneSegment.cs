using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Consulting.Civil3D.Drip.Data
{
    /// <summary>
    /// One segment of the flow path with the water film depth (mm) at its end.
    /// </summary>
    public class AquaplaneSegment
    {
        public Point3d SegmentPt1 { get; set; }
        public Point3d SegmentPt2 { get; set; }
        public Color SegmentColour { get; set; }
        public double Depth { get; set; }
    }
}
