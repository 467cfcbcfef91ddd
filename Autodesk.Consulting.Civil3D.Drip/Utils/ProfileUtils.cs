/*
 * Reads the terminator the user picked and returns its 3D points. A site feature line gives all of
 * its points. A corridor first prompts for a point code and then gives the points of the first
 * corridor feature line with that code. Along the way the name properties and IsCorridor are set
 * for the branch taken; a branch leaves untouched the properties it does not set, so they keep
 * values from an earlier call. The database and the editor come from frmDrip's static fields.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Consulting.Civil3D.Drip.Utils
{
    public class ProfileUtils
    {
        public bool IsCorridor { get; private set; }
        public string CorridorName { get; private set; }
        public string SiteName { get; private set; }
        public string FeaturelineName { get; private set; }

        /// <summary>
        /// The terminator's points: a site feature line's, or those of the corridor feature line
        /// with the point code asked for. A code that the corridor lacks gives an empty list.
        /// </summary>
        public List<Point3d> CreatePointListFactory(PromptEntityResult result)
        {
            // Any picked object that is neither a FeatureLine nor a Corridor falls through both
            // branches, so the list comes back empty.
            List<Point3d> points = new List<Point3d>();
            using (Transaction tr = frmDrip.acDBDoc.TransactionManager.StartTransaction())
            {
                DBObject obj = tr.GetObject(result.ObjectId, OpenMode.ForRead);
                if (obj is FeatureLine featureLine)
                {
                    IsCorridor = false;
                    FeaturelineName = featureLine.Name;
                    SiteName = ((Site)tr.GetObject(featureLine.SiteId, OpenMode.ForRead)).Name;
                    points.AddRange(featureLine.GetPoints(FeatureLinePointType.AllPoints));
                }
                else if (obj is Corridor corridor)
                {
                    IsCorridor = true;
                    CorridorName = corridor.Name;
                    // If the prompt is cancelled, CorridorName is already set but the list stays
                    // empty and FeaturelineName keeps its earlier value.
                    PromptResult code = frmDrip.ed.GetString(new PromptStringOptions("\nEnter the point code: "));
                    if (code.Status == PromptStatus.OK)
                    {
                        FeaturelineName = code.StringResult;
                        // This replaces the empty list with the corridor's points, so a code that
                        // matches nothing still leaves it empty.
                        points = GetCorridorPoints(corridor, code.StringResult);
                    }
                }
                tr.Commit();
            }
            return points;
        }

        private static List<Point3d> GetCorridorPoints(Corridor corridor, string code)
        {
            List<Point3d> points = new List<Point3d>();
            foreach (Baseline baseline in corridor.Baselines)
            {
                // The search covers only the main baseline's feature lines of each baseline,
                // looking through every collection in its map.
                foreach (FeatureLineCollection featureLines in baseline.MainBaselineFeatureLines.FeatureLineCollectionMap)
                {
                    foreach (CorridorFeatureLine featureLine in featureLines)
                    {
                        // The comparison is an exact, case-sensitive string match on the code.
                        if (featureLine.CodeName != code) { continue; }
                        foreach (FeatureLinePoint point in featureLine.FeatureLinePoints)
                        {
                            points.Add(point.XYZ);
                        }
                        // The method returns at the first feature line whose code matches, so
                        // other feature lines with the same code, on later collections or
                        // baselines, are never added.
                        return points;
                    }
                }
            }
            return points;
        }
    }
}
