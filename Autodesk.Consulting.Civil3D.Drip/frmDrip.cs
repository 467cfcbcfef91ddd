/*
 * Runs inside AutoCAD Civil 3D as a dialog that traces a water flow path over a TIN surface and
 * checks it for aquaplaning. The user picks a TIN surface, picks one or more start points (each
 * builds a Waterdrop shown as transient graphics), and picks a feature line whose points are kept
 * in a static list. Drip then checks the inputs, saves them to this drawing's XML record, builds
 * 3D polylines from both point lists, runs WaterdropCalc and Aquaplane, and colours the results
 * against the depth limit. Report needs a finished aquaplane. The static document fields are set
 * in the constructor, and Load hands several controls to Process before any button is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Consulting.Civil3D.Drip.Data;
using Autodesk.Consulting.Civil3D.Drip.Utils;
using Autodesk.Consulting.Civil3D.Drip.XML;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Consulting.Civil3D.Drip
{
    public partial class frmDrip : Form
    {
        /// <summary>
        /// These document handles are static, so they are shared by every instance and hold
        /// whichever document was active when the latest form was constructed.
        /// </summary>
        public static Autodesk.AutoCAD.ApplicationServices.Document acDoc;
        public static Autodesk.AutoCAD.DatabaseServices.Database acDBDoc;
        public static CivilDocument civDoc;
        public static Editor ed;
        public static ObjectIdCollection surfaceIds;
        public static TinSurface tinSurface;
        /// <summary>
        /// Filled by btnTerminator_Click and read by btnDrip_Click. Because it is static, it
        /// outlives a closed form and is still set when the form is reopened.
        /// </summary>
        public static List<Point3d> ptListFeatureline;
        /// <summary>
        /// Copies of the inputs taken when Drip is pressed. The form itself is passed to
        /// Validations, Aquaplane and ExcelUtils. Limit is also written whenever the design speed
        /// or friction choice changes.
        /// </summary>
        public string XCoord { get; set; }
        public string YCoord { get; set; }
        public string Terminator { get; set; }
        public string Intersection { get; set; }
        public string TextureDepth { get; set; }
        public string Intensity { get; set; }
        public string DesignSpeed { get; set; }
        public bool Friction { get; set; }
        public string Limit { get; set; }

        /// <summary>
        /// waterDrop is replaced on every picked start point. aquaplane is built only by Drip and
        /// is reset to null when a new point is picked, so Report always needs a fresh calculation.
        /// </summary>
        private Waterdrop waterDrop = null;
        private WaterdropCalc waterDropCalc = null;
        private Aquaplane aquaplane = null;
        /// <summary>
        /// Data source of cmbDesignSpeed. Array index equals combo index, which
        /// UpdateFormFromDrawingXML relies on when it restores the stored speed.
        /// </summary>
        private int[] DesignSpeedArray = new int[] { 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 };

        public frmDrip()
        {
            InitializeComponent();

            // Must run before Load, because UpdateXMLFromFile uses acDoc.Name to find this
            // drawing's record.
            acDoc = Application.DocumentManager.MdiActiveDocument;
            acDBDoc = acDoc.Database;
            civDoc = CivilApplication.ActiveDocument;
            ed = acDoc.Editor;
        }

        private void frmDrip_Load(object sender, EventArgs e)
        {
            Process.lblWarnings = lblWarnings;
            Process.txtTerminator = txtTerminator;
            Process.txtIntersect = txtIntersection;
            Process.lblAquaplaningResult = lblAquaplaningResult;
            Process.lblAquaplaningCalcs1 = lblAquaplaningCalcs1;
            Process.lblAquaplaningCalcs2 = lblAquaplaningCalcs2;
            Process.txtTextureDepth = txtTextureDepth;
            Process.cmbDesignSpeed = cmbDesignSpeed;
            Process.txtLimit = txtLimit;
            Process.txtIntensity = txtIntensity;

            // txtTerminator is only filled by the feature-line pick, and txtLimit is only computed
            // from speed and friction, so the user cannot type into either.
            txtTerminator.Enabled = false;
            lblAquaplaningCalcs1.Text = "";
            lblAquaplaningCalcs2.Text = "";
            lblAquaplaningResult.Text = "";
            lblWarnings.Text = "";
            txtLimit.Enabled = false;

            // Order matters. The XML record must exist before the form reads it, the speed combo
            // must be filled before a stored speed can be selected, and the final limit update
            // overrides any Limit restored from XML.
            UpdateXMLFromFile(XMLUtils.xmlFileName);
            InitialiseComboBoxSurface(cmbSurface);
            InitialiseComboBoxFromArray(cmbDesignSpeed);
            UpdateFormFromDrawingXML();
            // For example, a stored speed of 90 gives "4", while 70 with friction unticked gives
            // "5".
            UpdateLimitFromDesignSpeedFriction(cmbDesignSpeed.SelectedItem.ToString(), chkFriction.Checked);
        }

        private void UpdateFormFromDrawingXML()
        {
            txtCoordX.Text = XMLUtils.dwg.XCoord;
            txtCoordY.Text = XMLUtils.dwg.YCoord;
            txtTerminator.Text = XMLUtils.dwg.Terminator;
            txtIntersection.Text = XMLUtils.dwg.Intersection;
            txtTextureDepth.Text = XMLUtils.dwg.TextureDepth;
            txtIntensity.Text = XMLUtils.dwg.Intensity;
            // If the stored speed matches no entry (for example an empty value), the selection
            // stays at index 0, which is 30 km/h.
            for (int i = 0; i < DesignSpeedArray.Length; i++)
            {
                if (DesignSpeedArray[i].ToString() == XMLUtils.dwg.DesignSpeed)
                {
                    cmbDesignSpeed.SelectedIndex = i;
                    break;
                }
            }

            if (XMLUtils.dwg.Friction) { chkFriction.Checked = true; } else { chkFriction.Checked = false; }
            txtLimit.Text = XMLUtils.dwg.Limit;
        }

        /// <summary>
        /// Loads the whole list of DrawingXML records and picks the one whose DrawingName equals
        /// the document name, initialising a new record when none matches. When the file does not
        /// exist, a new record is initialised and the list is written out to create the file. Any
        /// exception is reported in a message box rather than thrown.
        /// </summary>
        private void UpdateXMLFromFile(string xmlFileName)
        {
            // serialise
            // Import drawing details from XML
            // Initialise a default XML object if none has been created
            try
            {
                if (File.Exists(XMLUtils.xmlFileName))
                {
                    XmlSerializer reader = new XmlSerializer(typeof(List<DrawingXML>));
                    using (StreamReader file = new StreamReader(XMLUtils.xmlFileName))
                    {
                        XMLUtils.dwgs = (List<Autodesk.Consulting.Civil3D.Drip.XML.DrawingXML>)reader.Deserialize(file);
                    }

                    string attrName = "DrawingName";
                    string attrString = acDoc.Name;
                    XMLUtils.dwg = Autodesk.Consulting.Civil3D.Drip.XML.XMLUtils.Select_XMLNode(ref XMLUtils.dwgs, attrName, attrString);

                    if (XMLUtils.dwg == null)
                    {
                        XMLUtils.InitialiseObject();
                    }
                }
                else
                {
                    XMLUtils.InitialiseObject();

                    // Create a new XML File
                    XmlSerializer writer = new XmlSerializer(typeof(List<Autodesk.Consulting.Civil3D.Drip.XML.DrawingXML>));
                    StreamWriter file = new StreamWriter(XMLUtils.xmlFileName);
                    writer.Serialize(file, XMLUtils.dwgs);
                    file.Close();
                }

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Cannot open XML File. " + ex.Message);
            }
        }

        private void InitialiseComboBoxFromArray(ComboBox comboBox)
        {
            // Setting DataSource to the array fills the items, and index 0 selects 30.
            comboBox.Items.Clear();
            comboBox.DataSource = DesignSpeedArray;
            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Works in order: validation, then a check that a start point was picked, then a copy of
        /// the inputs to properties and XML, then the calculation inside a document lock and
        /// transaction. Each early return leaves the result labels as they were.
        /// </summary>
        private void btnDrip_Click(object sender, EventArgs e)
        {
            Validations v = new Validations(this);
            lblWarnings.Text = "";
            if (!v.Valid) { return; }
            if (waterDrop == null)
            {
                lblWarnings.Text = "No Waterdrop Object found. Please select.";
                return;
            }

            XCoord = txtCoordX.Text;
            YCoord = txtCoordY.Text;
            Terminator = txtTerminator.Text;
            Intersection = txtIntersection.Text;
            TextureDepth = txtTextureDepth.Text;
            Intensity = txtIntensity.Text;
            DesignSpeed = cmbDesignSpeed.SelectedItem.ToString();
            Friction = chkFriction.Checked;
            Limit = txtLimit.Text;

            // update xml
            XMLUtils.dwg.XCoord = txtCoordX.Text;
            XMLUtils.dwg.YCoord = txtCoordY.Text;
            // Terminator is saved empty, so the feature-line label comes back blank when the form
            // is reloaded.
            XMLUtils.dwg.Terminator = "";
            XMLUtils.dwg.Intersection = txtIntersection.Text;
            XMLUtils.dwg.TextureDepth = txtTextureDepth.Text;
            XMLUtils.dwg.Intensity = txtIntensity.Text;
            XMLUtils.dwg.DesignSpeed = cmbDesignSpeed.SelectedItem.ToString();
            XMLUtils.dwg.Friction = chkFriction.Checked;
            XMLUtils.dwg.Limit = txtLimit.Text;
            XMLUtils.UpdateXMLFileContents(XMLUtils.dwg);

            // drip
            Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();

            // Removes the previous path and segment graphics before new ones are drawn.
            if (waterDrop != null) { waterDrop.ClearTransientGraphics(); }
            if (aquaplane != null) { aquaplane.ClearTransientGraphics(); }

            using (acDoc.LockDocument())
            {
                using (Transaction tr = acDBDoc.TransactionManager.StartTransaction())
                {
                    double X = 0;
                    double Y = 0;
                    // Text that does not parse leaves 0 in the coordinate.
                    double.TryParse(txtCoordX.Text, out X);
                    double.TryParse(txtCoordY.Text, out Y);

                    Point2d pt = new Point2d(X, Y);

                    // Get the featureline polyline
                    // Returning here disposes the transaction without committing it, and the
                    // document lock is released by the outer using.
                    if (ptListFeatureline == null)
                    {
                        lblWarnings.Text = "No Featureline selected.";
                        return;
                    }
                    Polyline3d featurelinePolyline = PolylineUtils.Create3DPolylineFromPointList(ptListFeatureline);

                    // Get the waterdrop polyline
                    Polyline3d waterdropPolyline = PolylineUtils.Create3DPolylineFromPointList(waterDrop.Point3dListDrip);

                    // Perform calcs
                    waterDropCalc = new WaterdropCalc(waterdropPolyline, featurelinePolyline, Convert.ToInt32(txtIntersection.Text));
                    // Returning here disposes the transaction uncommitted, and aquaplane keeps its
                    // previous object.
                    if (!waterDropCalc.IsValid) { return; }
                    aquaplane = new Aquaplane(acDBDoc, waterDropCalc, this);

                    // Show relevant transient segment
                    if (aquaplane != null) { aquaplane.AddTransientGraphicsSegments(); }

                    // Update results
                    lblAquaplaningResult.Text = aquaplane.Result;
                    lblAquaplaningCalcs1.Text = aquaplane.Calcs1;
                    lblAquaplaningCalcs2.Text = aquaplane.Calcs2;

                    // Update results formatting (triggers limit error)
                    int index = aquaplane.AquaplaneSegments.Count - 1;
                    if (aquaplane.AquaplaneSegments[index].Depth > Convert.ToDouble(Limit))
                    {
                        lblAquaplaningResult.ForeColor = Color.IndianRed;
                        lblAquaplaningCalcs1.ForeColor = Color.IndianRed;
                        lblAquaplaningCalcs2.ForeColor = Color.IndianRed;
                    }
                    else
                    {
                        lblAquaplaningResult.ForeColor = Color.ForestGreen;
                        lblAquaplaningCalcs1.ForeColor = Color.ForestGreen;
                        lblAquaplaningCalcs2.ForeColor = Color.ForestGreen;
                    }

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Lists the names of TIN surfaces only, because a null from the as-cast or any other
        /// surface type fails the is-test. It then resolves tinSurface from the first entry.
        /// </summary>
        private void InitialiseComboBoxSurface(ComboBox comboBox)
        {
            surfaceIds = civDoc.GetSurfaceIds();

            using (Transaction tr = acDBDoc.TransactionManager.StartTransaction())
            {
                foreach (ObjectId oid in surfaceIds)
                {
                    Autodesk.Civil.DatabaseServices.Surface srf = tr.GetObject(oid, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Surface;
                    if (srf is TinSurface)
                    {
                        comboBox.Items.Add(srf.Name);
                    }
                }
                tr.Commit();
            }

            try
            {
                // When the drawing has no TIN surfaces, nothing is selected. The lookup below then
                // skips every id, so the null SelectedItem is never read.
                if (comboBox.Items.Count > 0) { comboBox.SelectedIndex = 0; }
            }
            catch (Exception ex)
            {
                throw;
            }

            // Get current surface
            GetCurrentSurfaceFromComboBox(cmbSurface, ref tinSurface);
        }

        /// <summary>
        /// Assigns the static tinSurface directly, using the surface that matches the combo's
        /// current text.
        /// </summary>
        private void GetCurrentSurfaceFromComboBox(ComboBox comboBox, ref TinSurface surface)
        {
            using (Transaction tr = acDBDoc.TransactionManager.StartTransaction())
            {
                foreach (ObjectId oid in surfaceIds)
                {
                    TinSurface srf = tr.GetObject(oid, OpenMode.ForRead) as TinSurface;
                    if (srf == null) { continue; }
                    // Names compare case-insensitively and the first match in surfaceIds wins.
                    // When no name matches, tinSurface keeps its previous value.
                    if (srf.Name.ToUpper() == comboBox.SelectedItem.ToString().ToUpper())
                    {
                        tinSurface = srf;
                        break;
                    }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Lets the user pick a feature line. It stores the point list and shows
        /// "Corridor-&gt;Featureline" or "Site-&gt;Featureline", depending on the feature line's
        /// source.
        /// </summary>
        private void btnTerminator_Click(object sender, EventArgs e)
        {
            lblWarnings.Text = "";

            try
            {
                // Lock the document
                using (acDoc.LockDocument())
                {
                    // Select the feature line
                    Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
                    // The form is disabled while the drawing has focus so its buttons cannot start
                    // a second selection. It is re-enabled however the selection ends.
                    this.Enabled = false;
                    if (SelectionUtils.SelectValidFeatureLine())
                    {
                        // Cleared first, so a failed list build cannot leave the old feature
                        // line's points in place.
                        ptListFeatureline = null;
                        ProfileUtils profUtils = new ProfileUtils();
                        ptListFeatureline = profUtils.CreatePointListFactory(SelectionUtils.resFL);
                        // An empty point list leaves the label showing the previous feature line.
                        if (ptListFeatureline.Count == 0) { return; }
                        if (profUtils.IsCorridor)
                        {
                            txtTerminator.Text = profUtils.CorridorName + "->" + profUtils.FeaturelineName;
                        }
                        else
                        {
                            txtTerminator.Text = profUtils.SiteName + "->" + profUtils.FeaturelineName;
                        }
                    }
                }
            }
            finally
            {
                this.Enabled = true;
            }
        }

        /// <summary>
        /// Repeatedly prompts for flow start points until the user cancels. Each accepted point
        /// replaces waterDrop and draws its path, or a red cross when the Waterdrop is not valid.
        /// </summary>
        private void btnPoint_Click(object sender, EventArgs e)
        {
            lblWarnings.Text = "";
            // A new start point makes any earlier aquaplaning result out of date, so it is dropped
            // here.
            if (aquaplane != null) { aquaplane.ClearTransientGraphics(); }
            aquaplane = null;

            try
            {
                using (acDoc.LockDocument())
                {
                    Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
                    this.Enabled = false;

                    PromptPointResult pPtRes;
                    PromptPointOptions pPtOpts = new PromptPointOptions("");

                    while (true)
                    {
                        // Prompt for the start point
                        pPtOpts.Message = "\nEnter the start point of the flowpath: ";
                        // With AllowNone set, pressing Enter returns PromptStatus.None, which ends
                        // the loop just as Esc does.
                        pPtOpts.AllowNone = true;
                        pPtRes = acDoc.Editor.GetPoint(pPtOpts);

                        Point3d ptStart = pPtRes.Value;

                        // Exit if the user presses ESC or cancels the command
                        if (pPtRes.Status == PromptStatus.Cancel || pPtRes.Status != PromptStatus.OK)
                        {
                            break;
                        }
                        else
                        {
                            // Update form
                            txtCoordX.Text = ptStart.X.ToString("0.000");
                            // Coordinates are written with three decimals, for example 1234.5678
                            // becomes "1234.568", and are echoed on the command line.
                            txtCoordY.Text = ptStart.Y.ToString("0.000");
                            ed.WriteMessage(": " + txtCoordX.Text + "," + txtCoordY.Text);
                        }

                        // Clear
                        if (waterDrop != null) { waterDrop.ClearTransientGraphics(); }
                        if (aquaplane != null) { aquaplane.ClearTransientGraphics(); }

                        // Do waterdrop
                        using (Transaction tr = acDBDoc.TransactionManager.StartTransaction())
                        {
                            Point2d loc = new Point2d(pPtRes.Value.X, pPtRes.Value.Y);
                            // Uses the currently selected tinSurface, with only the point's X and
                            // Y.
                            waterDrop = new Waterdrop(acDBDoc, tr, tinSurface, loc);
                            tr.Commit();
                        }

                        if (waterDrop.IsValid)
                        {
                            waterDrop.AddTransientGraphicsPolyline();
                        }
                        else
                        {
                            waterDrop.AddTransientGraphicsRedCross();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends picking and removes the transient graphics. The form is
                // re-enabled after this block in every case.
                if (waterDrop != null) { waterDrop.ClearTransientGraphics(); }
                if (aquaplane != null) { aquaplane.ClearTransientGraphics(); }
            }

            this.Enabled = true;
        }

        private void frmDrip_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Transient graphics are not part of the drawing, so they are removed here or they
            // would stay on screen after the form closes.
            Autodesk.Consulting.Civil3D.Drip.Commands.counter = 0;
            if (waterDrop != null) { waterDrop.ClearTransientGraphics(); }
            if (aquaplane != null) { aquaplane.ClearTransientGraphics(); }
        }

        private void cmbDesignSpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateLimitFromDesignSpeedFriction(cmbDesignSpeed.SelectedItem.ToString(), chkFriction.Checked);
        }

        private void chkFriction_CheckedChanged(object sender, EventArgs e)
        {
            UpdateLimitFromDesignSpeedFriction(cmbDesignSpeed.SelectedItem.ToString(), chkFriction.Checked);
        }

        /// <summary>
        /// Sets a 5 mm limit when the speed is below 80 km/h and friction demand is not high,
        /// otherwise 4 mm. For example, 70 km/h unticked gives 5, 70 km/h ticked gives 4, and 80
        /// km/h gives 4. Text that is not numeric leaves both txtLimit and Limit unchanged.
        /// </summary>
        private void UpdateLimitFromDesignSpeedFriction(string txt, bool friction)
        {
            int i = 0;
            if (int.TryParse(txt, out i))
            {
                if (i < 80 && !friction)
                {
                    txtLimit.Text = "5";
                    Limit = "5";
                }
                else
                {
                    txtLimit.Text = "4";
                    Limit = "4";
                }
            }
        }

        private void btnReport_Click(object sender, EventArgs e)
        {
            if (aquaplane == null)
            {
                lblWarnings.Text = "Aquaplaning not valid. Please calculate.";
                return;
            }
            // Constructs ExcelUtils with the form, the aquaplane result and the document. Nothing
            // happens when the aquaplane is not valid.
            if (aquaplane.IsValid) { ExcelUtils export = new ExcelUtils(this, aquaplane, acDoc); }
        }

        private void cmbSurface_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs whenever the surface selection changes, including the programmatic selection
            // made during initialisation.
            GetCurrentSurfaceFromComboBox(cmbSurface, ref tinSurface);
        }
    }
}
