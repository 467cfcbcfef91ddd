// Stand-in for Civil 3D: the AutoCAD geometry types that the plug-in uses.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double DistanceTo(Point3d point)
        {
            return Math.Sqrt((X - point.X) * (X - point.X) + (Y - point.Y) * (Y - point.Y) + (Z - point.Z) * (Z - point.Z));
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({X:0.000},{Y:0.000},{Z:0.000})");
        }
    }

    public class Point3dCollection : List<Point3d>
    {
        public Point3dCollection()
        {
        }

        public Point3dCollection(Point3d[] points) : base(points)
        {
        }
    }

    public class IntegerCollection : List<int>
    {
    }
}
