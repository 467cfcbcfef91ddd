// Stand-in for Civil 3D: the Civil 3D document and the objects of a drawing that the plug-in
// reads: surfaces, sites with their feature lines, and corridors.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.ApplicationServices
{
    public static class CivilApplication
    {
        public static CivilDocument ActiveDocument => new CivilDocument(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);
    }

    public class CivilDocument
    {
        private readonly Database database;

        internal CivilDocument(Database database)
        {
            this.database = database;
        }

        public ObjectIdCollection GetSurfaceIds()
        {
            var ids = new ObjectIdCollection();
            ids.AddRange(database.Objects.OfType<Autodesk.Civil.DatabaseServices.Surface>().Select(s => s.ObjectId));
            return ids;
        }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public class Entity : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public string Name { get; set; }
    }

    public abstract class Surface : Entity
    {
    }

    public class GridSurface : Surface
    {
    }

    public class TinSurface : Surface
    {
        internal readonly List<TinSurfaceTriangle> Triangles = new List<TinSurfaceTriangle>();

        /// <summary>The triangle that holds the point; throws where no triangle does.</summary>
        public TinSurfaceTriangle FindTriangleAtXY(double x, double y)
        {
            const double tolerance = 1e-9;
            foreach (TinSurfaceTriangle triangle in Triangles)
            {
                Point3d a = triangle.Vertex1.Location, b = triangle.Vertex2.Location, c = triangle.Vertex3.Location;
                double area = (b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y);
                double u = ((b.X - x) * (c.Y - y) - (c.X - x) * (b.Y - y)) / area;
                double v = ((c.X - x) * (a.Y - y) - (a.X - x) * (c.Y - y)) / area;
                if (u >= -tolerance && v >= -tolerance && 1 - u - v >= -tolerance)
                {
                    return triangle;
                }
            }
            throw new ArgumentException("No triangle of the surface holds the point.");
        }
    }

    public class TinSurfaceTriangle
    {
        internal TinSurfaceTriangle(Point3d a, Point3d b, Point3d c)
        {
            Vertex1 = new TinSurfaceVertex(a);
            Vertex2 = new TinSurfaceVertex(b);
            Vertex3 = new TinSurfaceVertex(c);
        }

        public TinSurfaceVertex Vertex1 { get; }
        public TinSurfaceVertex Vertex2 { get; }
        public TinSurfaceVertex Vertex3 { get; }
    }

    public class TinSurfaceVertex
    {
        internal TinSurfaceVertex(Point3d location)
        {
            Location = location;
        }

        public Point3d Location { get; }
    }

    public class Site : Entity
    {
    }

    public enum FeatureLinePointType
    {
        AllPoints = 3,
    }

    public class FeatureLine : Entity
    {
        internal readonly Point3dCollection Vertices = new Point3dCollection();

        public ObjectId SiteId { get; internal set; }

        /// <summary>
        /// This stub ignores pointType and always returns the stored vertices, whereas in Civil 3D
        /// the type chooses which kinds of points come back.
        /// </summary>
        public Point3dCollection GetPoints(FeatureLinePointType pointType)
        {
            return new Point3dCollection(Vertices.ToArray());
        }
    }

    public class Corridor : Entity
    {
        public BaselineCollection Baselines { get; } = new BaselineCollection();
    }

    public class BaselineCollection : List<Baseline>
    {
    }

    public class Baseline
    {
        public BaselineFeatureLines MainBaselineFeatureLines { get; } = new BaselineFeatureLines();
    }

    public class BaselineFeatureLines
    {
        public FeatureLineCollectionMap FeatureLineCollectionMap { get; } = new FeatureLineCollectionMap();
    }

    public class FeatureLineCollectionMap : List<FeatureLineCollection>
    {
    }

    public class FeatureLineCollection : List<CorridorFeatureLine>
    {
    }

    public class CorridorFeatureLine
    {
        public string CodeName { get; internal set; }
        public List<FeatureLinePoint> FeatureLinePoints { get; } = new List<FeatureLinePoint>();
    }

    public class FeatureLinePoint
    {
        internal FeatureLinePoint(Point3d xyz)
        {
            XYZ = xyz;
        }

        public Point3d XYZ { get; }
    }
}
