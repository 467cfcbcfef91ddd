/*
 * Builds one worksheet named Aquaplaning and saves it next to the drawing as an .xlsx file, all
 * inside the constructor. The top of the sheet is a two-column block: labels in column A, and in
 * column B the form's inputs followed by the Aquaplane's Result and Calcs strings. Below it, after
 * one blank row, comes a table with one row per AquaplaneSegment. When the file is saved, a
 * message with its path goes to the drawing's command line.
 */
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Consulting.Civil3D.Drip.Data;
using ClosedXML.Excel;

namespace Autodesk.Consulting.Civil3D.Drip.Utils
{
    /// <summary>
    /// Writes the aquaplaning report as a workbook named after the drawing, beside it.
    /// </summary>
    public class ExcelUtils
    {
        public ExcelUtils(frmDrip form, Aquaplane aquaplane, Document doc)
        {
            // ChangeExtension keeps the drawing's folder and name and swaps only the extension, so
            // road.dwg gives road.xlsx beside it.
            string fileName = Path.ChangeExtension(doc.Name, ".xlsx");
            using (XLWorkbook workbook = new XLWorkbook())
            {
                IXLWorksheet sheet = workbook.Worksheets.Add("Aquaplaning");
                string[,] rows =
                {
                    { "Drawing", doc.Name },
                    { "X", form.XCoord },
                    { "Y", form.YCoord },
                    { "Terminator", form.Terminator },
                    { "Intersection Number", form.Intersection },
                    { "Texture depth (mm)", form.TextureDepth },
                    { "Rainfall Intensity (mm/hr)", form.Intensity },
                    { "Design speed (km/h)", form.DesignSpeed },
                    { "Friction demand high?", form.Friction ? "Yes" : "No" },
                    { "Aquaplaning Limit (mm)", form.Limit },
                    { "Result", aquaplane.Result },
                    { "Calcs", aquaplane.Calcs1 },
                    { "", aquaplane.Calcs2 },
                };
                // ClosedXML counts rows and columns from 1, so array row i lands on sheet row i +
                // 1.
                for (int i = 0; i < rows.GetLength(0); i++)
                {
                    sheet.Cell(i + 1, 1).Value = rows[i, 0];
                    sheet.Cell(i + 1, 2).Value = rows[i, 1];
                }

                // The 13 label rows fill sheet rows 1 to 13. That puts the table header on row 15,
                // leaves row 14 blank, and starts the segments on row 16.
                int row = rows.GetLength(0) + 2;
                string[] headers = { "Start X", "Start Y", "Start Z", "End X", "End Y", "End Z", "Depth (mm)" };
                for (int column = 0; column < headers.Length; column++)
                {
                    sheet.Cell(row, column + 1).Value = headers[column];
                }
                foreach (AquaplaneSegment segment in aquaplane.AquaplaneSegments)
                {
                    // The row is advanced before writing, so the first segment lands just under
                    // the header.
                    row++;
                    // Depth is the film depth of the path from its start to this segment's end
                    // point, not of this segment alone.
                    double[] values = { segment.SegmentPt1.X, segment.SegmentPt1.Y, segment.SegmentPt1.Z, segment.SegmentPt2.X, segment.SegmentPt2.Y, segment.SegmentPt2.Z, segment.Depth };
                    for (int column = 0; column < values.Length; column++)
                    {
                        sheet.Cell(row, column + 1).Value = values[column];
                    }
                }
                workbook.SaveAs(fileName);
            }
            doc.Editor.WriteMessage("\nAquaplaning report written to " + fileName + "\n");
        }
    }
}
