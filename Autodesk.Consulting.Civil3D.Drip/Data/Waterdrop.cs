using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Consulting.Civil3D.Drip.Data
{
    /// <summary>
    /// The path of a waterdrop set down on a TIN surface: down the steepest descent of each
    /// triangle to its edge and on across the next, down along an edge where two triangles send the
    /// water back and forth over it (a channel), until it leaves the surface or nothing leads lower.
    /// </summary>
    public class Waterdrop : TransientGraphics
    {
        // Radius (drawing units) of the ring of points probed to find the triangles around a point.
        private const double ProbeRadius = 1e-4;
        private const double Tolerance = 1e-7;
        private const int MaxSteps = 100000;

        private readonly Database db;
        private readonly TinSurface surface;
        private readonly Point2d location;

        public bool IsValid { get; private set; }
        public List<Point3d> Point3dListDrip { get; } = new List<Point3d>();

        public Waterdrop(Database db, Transaction tr, TinSurface surface, Point2d location)
        {
            this.db = db;
            this.surface = surface;
            this.location = location;
            if (surface == null) { return; }
            Point3d[] triangle = TriangleAt(location.X, location.Y);
            if (triangle == null) { return; }

            Point3d point = OnPlane(triangle, location.X, location.Y);
            Point3dListDrip.Add(point);
            for (int step = 0; step < MaxSteps; step++)
            {
                Point3d? next = NextPoint(point);
                if (next == null) { break; }
                point = next.Value;
                Point3dListDrip.Add(point);
            }
            IsValid = Point3dListDrip.Count >= 2;
        }

        public void AddTransientGraphicsPolyline()
        {
            AddTransientGraphicsPolyline(db, Point3dListDrip, Color.FromColorIndex(ColorMethod.ByAci, 5), LineWeight.LineWeight050);
        }

        public void AddTransientGraphicsRedCross()
        {
            AddTransientGraphicsCross(db, location, Color.FromColorIndex(ColorMethod.ByAci, 1), LineWeight.LineWeight050);
        }

        /// <summary>
        /// The next point of the path from a point on the surface, or null where the path ends.
        /// </summary>
        private Point3d? NextPoint(Point3d point)
        {
            List<Point3d[]> around = TrianglesAround(point);

            // Down the steepest triangle whose descent leads into it from the point, to its edge.
            double steepest = 0;
            Point3d? next = null;
            foreach (Point3d[] triangle in around)
            {
                Gradient(triangle, out double gx, out double gy);
                double slope = Math.Sqrt(gx * gx + gy * gy);
                if (slope < 1e-12) { continue; }
                double dx = -gx / slope, dy = -gy / slope;
                double exit = ExitDistance(triangle, point, dx, dy);
                if (exit > Tolerance && slope > steepest)
                {
                    steepest = slope;
                    next = OnPlane(triangle, point.X + dx * exit, point.Y + dy * exit);
                }
            }
            if (next != null) { return next; }

            // A channel: down an edge through the point that two triangles share, to its lower end.
            steepest = 0;
            foreach (Point3d[] triangle in around)
            {
                for (int i = 0; i < 3; i++)
                {
                    Point3d a = triangle[i], b = triangle[(i + 1) % 3];
                    if (DistanceToSegment(point, a, b) > Tolerance || around.Count(t => HasEdge(t, a, b)) < 2) { continue; }
                    foreach (Point3d end in new[] { a, b })
                    {
                        double run = Math.Sqrt((end.X - point.X) * (end.X - point.X) + (end.Y - point.Y) * (end.Y - point.Y));
                        double slope = run > Tolerance ? (point.Z - end.Z) / run : 0;
                        if (slope > Math.Max(steepest, 1e-12))
                        {
                            steepest = slope;
                            next = end;
                        }
                    }
                }
            }
            return next;
        }

        private Point3d[] TriangleAt(double x, double y)
        {
            try
            {
                TinSurfaceTriangle triangle = surface.FindTriangleAtXY(x, y);
                return new[] { triangle.Vertex1.Location, triangle.Vertex2.Location, triangle.Vertex3.Location };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The distinct triangles that hold the point or touch it, found on a small ring around it.
        /// </summary>
        private List<Point3d[]> TrianglesAround(Point3d point)
        {
            List<Point3d[]> around = new List<Point3d[]>();
            for (int k = -1; k < 36; k++)
            {
                double angle = k * Math.PI / 18;
                double radius = k < 0 ? 0 : ProbeRadius;
                Point3d[] triangle = TriangleAt(point.X + radius * Math.Cos(angle), point.Y + radius * Math.Sin(angle));
                if (triangle != null && !around.Any(t => HasEdge(t, triangle[0], triangle[1]) && HasEdge(t, triangle[1], triangle[2])))
                {
                    around.Add(triangle);
                }
            }
            return around;
        }

        private static bool HasEdge(Point3d[] triangle, Point3d a, Point3d b)
        {
            int found = triangle.Count(v => (v.X == a.X && v.Y == a.Y) || (v.X == b.X && v.Y == b.Y));
            return found == 2;
        }

        /// <summary>
        /// How far the point may go in the direction (dx, dy) before it leaves the triangle.
        /// </summary>
        private static double ExitDistance(Point3d[] triangle, Point3d point, double dx, double dy)
        {
            double exit = double.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                Point3d a = triangle[i], b = triangle[(i + 1) % 3], c = triangle[(i + 2) % 3];
                double nx = a.Y - b.Y, ny = b.X - a.X;
                double length = Math.Sqrt(nx * nx + ny * ny);
                if (nx * (c.X - a.X) + ny * (c.Y - a.Y) < 0) { length = -length; }
                nx /= length;
                ny /= length;
                double inside = nx * (point.X - a.X) + ny * (point.Y - a.Y);
                double towards = nx * dx + ny * dy;
                if (towards < -1e-12) { exit = Math.Min(exit, inside / -towards); }
            }
            return exit == double.MaxValue ? 0 : exit;
        }

        private static void Gradient(Point3d[] t, out double gx, out double gy)
        {
            double ux = t[1].X - t[0].X, uy = t[1].Y - t[0].Y, uz = t[1].Z - t[0].Z;
            double vx = t[2].X - t[0].X, vy = t[2].Y - t[0].Y, vz = t[2].Z - t[0].Z;
            double area = ux * vy - vx * uy;
            gx = (uz * vy - vz * uy) / area;
            gy = (ux * vz - vx * uz) / area;
        }

        private static Point3d OnPlane(Point3d[] triangle, double x, double y)
        {
            Gradient(triangle, out double gx, out double gy);
            return new Point3d(x, y, triangle[0].Z + gx * (x - triangle[0].X) + gy * (y - triangle[0].Y));
        }

        private static double DistanceToSegment(Point3d p, Point3d a, Point3d b)
        {
            double ex = b.X - a.X, ey = b.Y - a.Y;
            double t = Math.Max(0, Math.Min(1, ((p.X - a.X) * ex + (p.Y - a.Y) * ey) / (ex * ex + ey * ey)));
            double x = a.X + t * ex - p.X, y = a.Y + t * ey - p.Y;
            return Math.Sqrt(x * x + y * y);
        }
    }
}
