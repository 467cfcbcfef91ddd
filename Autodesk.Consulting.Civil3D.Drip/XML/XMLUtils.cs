using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Autodesk.Consulting.Civil3D.Drip.XML
{
    /// <summary>
    /// The inputs saved for one drawing in Drip.xml.
    /// </summary>
    public class DrawingXML
    {
        public string DrawingName { get; set; }
        public string XCoord { get; set; }
        public string YCoord { get; set; }
        public string Terminator { get; set; }
        public string Intersection { get; set; }
        public string TextureDepth { get; set; }
        public string Intensity { get; set; }
        public string DesignSpeed { get; set; }
        public string Limit { get; set; }
        public bool Friction { get; set; }
    }

    public static class XMLUtils
    {
        /// <summary>
        /// Drip.xml beside the plug-in's DLL, holding one record per drawing.
        /// </summary>
        public static string xmlFileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Drip.xml");
        public static List<DrawingXML> dwgs;
        public static DrawingXML dwg;

        /// <summary>
        /// The first record whose property attrName holds attrValue, else null.
        /// </summary>
        public static DrawingXML Select_XMLNode(ref List<DrawingXML> drawings, string attrName, string attrValue)
        {
            PropertyInfo property = typeof(DrawingXML).GetProperty(attrName);
            foreach (DrawingXML drawing in drawings)
            {
                if (property.GetValue(drawing)?.ToString() == attrValue)
                {
                    return drawing;
                }
            }
            return null;
        }

        /// <summary>
        /// Makes a default record for the active drawing the current one and adds it to the list.
        /// </summary>
        public static void InitialiseObject()
        {
            dwg = new DrawingXML
            {
                DrawingName = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name,
                XCoord = "",
                YCoord = "",
                Terminator = "",
                Intersection = "1",
                TextureDepth = "",
                Intensity = "",
                DesignSpeed = "",
                Limit = "",
                Friction = false
            };
            if (dwgs == null) { dwgs = new List<DrawingXML>(); }
            dwgs.Add(dwg);
        }

        /// <summary>
        /// Writes the whole list, holding this record, to Drip.xml.
        /// </summary>
        public static void UpdateXMLFileContents(DrawingXML drawing)
        {
            XmlSerializer writer = new XmlSerializer(typeof(List<DrawingXML>));
            using (StreamWriter file = new StreamWriter(xmlFileName))
            {
                writer.Serialize(file, dwgs);
            }
        }
    }
}
