// Stand-in for Civil 3D: reads a drawing from the stand-in's own text format. A line names an
// object and the lines of points below it belong to that object:
//   tin NAME                  then one triangle a line: x,y,z x,y,z x,y,z
//   grid NAME                 a surface that is not a TIN
//   featureline NAME SITE     then its points: x,y,z ...
//   corridor NAME             then its feature lines: code CODE, then their points: x,y,z ...
// Lines that start with # are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    internal static class Drawing
    {
        internal static Database Read(string fileName)
        {
            var database = new Database();
            var sites = new Dictionary<string, Site>(StringComparer.OrdinalIgnoreCase);
            Action<Point3d[]> addPoints = null;
            Corridor corridor = null;
            foreach (string text in File.ReadAllLines(fileName))
            {
                string[] words = text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                switch (words[0].ToLowerInvariant())
                {
                    case "tin":
                        var tin = new TinSurface { Name = words[1] };
                        database.Add(tin);
                        addPoints = p => tin.Triangles.Add(new TinSurfaceTriangle(p[0], p[1], p[2]));
                        break;
                    case "grid":
                        database.Add(new GridSurface { Name = words[1] });
                        addPoints = null;
                        break;
                    case "featureline":
                        if (!sites.TryGetValue(words[2], out Site site))
                        {
                            site = sites[words[2]] = new Site { Name = words[2] };
                            database.Add(site);
                        }
                        var featureLine = new FeatureLine { Name = words[1], SiteId = site.ObjectId };
                        database.Add(featureLine);
                        addPoints = featureLine.Vertices.AddRange;
                        break;
                    case "corridor":
                        corridor = new Corridor { Name = words[1] };
                        corridor.Baselines.Add(new Baseline());
                        corridor.Baselines[0].MainBaselineFeatureLines.FeatureLineCollectionMap.Add(new FeatureLineCollection());
                        database.Add(corridor);
                        addPoints = null;
                        break;
                    case "code":
                        var coded = new CorridorFeatureLine { CodeName = words[1] };
                        corridor.Baselines[0].MainBaselineFeatureLines.FeatureLineCollectionMap[0].Add(coded);
                        addPoints = p => coded.FeatureLinePoints.AddRange(p.Select(xyz => new FeatureLinePoint(xyz)));
                        break;
                    default:
                        addPoints(words.Select(ParsePoint).ToArray());
                        break;
                }
            }
            return database;
        }

        private static Point3d ParsePoint(string text)
        {
            double[] xyz = text.Split(',').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            return new Point3d(xyz[0], xyz[1], xyz[2]);
        }
    }
}
