namespace Autodesk.Consulting.Civil3D.Drip
{
    partial class frmDrip
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDrip));
            this.lblSurface = new System.Windows.Forms.Label();
            this.cmbSurface = new System.Windows.Forms.ComboBox();
            this.btnDrip = new System.Windows.Forms.Button();
            this.grpAquaplaning = new System.Windows.Forms.GroupBox();
            this.chkFriction = new System.Windows.Forms.CheckBox();
            this.lblFriction = new System.Windows.Forms.Label();
            this.cmbDesignSpeed = new System.Windows.Forms.ComboBox();
            this.lblDesignSpeed = new System.Windows.Forms.Label();
            this.btnTerminator = new System.Windows.Forms.Button();
            this.lblAquaplaningCalcs2 = new System.Windows.Forms.Label();
            this.lblAquaplaningCalcs1 = new System.Windows.Forms.Label();
            this.lblAquaplaningResult = new System.Windows.Forms.Label();
            this.lblLimit = new System.Windows.Forms.Label();
            this.txtLimit = new System.Windows.Forms.TextBox();
            this.lblIntensity = new System.Windows.Forms.Label();
            this.txtIntensity = new System.Windows.Forms.TextBox();
            this.lblTextureDepth = new System.Windows.Forms.Label();
            this.txtTextureDepth = new System.Windows.Forms.TextBox();
            this.lblIntersect = new System.Windows.Forms.Label();
            this.lblTerminator = new System.Windows.Forms.Label();
            this.txtIntersection = new System.Windows.Forms.TextBox();
            this.txtTerminator = new System.Windows.Forms.TextBox();
            this.lblWarnings = new System.Windows.Forms.Label();
            this.lblCoordinates = new System.Windows.Forms.Label();
            this.txtCoordX = new System.Windows.Forms.TextBox();
            this.txtCoordY = new System.Windows.Forms.TextBox();
            this.lblX = new System.Windows.Forms.Label();
            this.lblY = new System.Windows.Forms.Label();
            this.btnPoint = new System.Windows.Forms.Button();
            this.btnReport = new System.Windows.Forms.Button();
            this.grpAquaplaning.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSurface
            // 
            this.lblSurface.AutoSize = true;
            this.lblSurface.Location = new System.Drawing.Point(13, 13);
            this.lblSurface.Name = "lblSurface";
            this.lblSurface.Size = new System.Drawing.Size(47, 13);
            this.lblSurface.TabIndex = 0;
            this.lblSurface.Text = "Surface:";
            // 
            // cmbSurface
            // 
            this.cmbSurface.FormattingEnabled = true;
            this.cmbSurface.Location = new System.Drawing.Point(12, 32);
            this.cmbSurface.Name = "cmbSurface";
            this.cmbSurface.Size = new System.Drawing.Size(189, 21);
            this.cmbSurface.TabIndex = 1;
            this.cmbSurface.SelectedIndexChanged += new System.EventHandler(this.cmbSurface_SelectedIndexChanged);
            // 
            // btnDrip
            // 
            this.btnDrip.Location = new System.Drawing.Point(212, 30);
            this.btnDrip.Name = "btnDrip";
            this.btnDrip.Size = new System.Drawing.Size(75, 23);
            this.btnDrip.TabIndex = 2;
            this.btnDrip.Text = "Drip!";
            this.btnDrip.UseVisualStyleBackColor = true;
            this.btnDrip.Click += new System.EventHandler(this.btnDrip_Click);
            // 
            // grpAquaplaning
            // 
            this.grpAquaplaning.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpAquaplaning.Controls.Add(this.chkFriction);
            this.grpAquaplaning.Controls.Add(this.lblFriction);
            this.grpAquaplaning.Controls.Add(this.cmbDesignSpeed);
            this.grpAquaplaning.Controls.Add(this.lblDesignSpeed);
            this.grpAquaplaning.Controls.Add(this.btnTerminator);
            this.grpAquaplaning.Controls.Add(this.lblAquaplaningCalcs2);
            this.grpAquaplaning.Controls.Add(this.lblAquaplaningCalcs1);
            this.grpAquaplaning.Controls.Add(this.lblAquaplaningResult);
            this.grpAquaplaning.Controls.Add(this.lblLimit);
            this.grpAquaplaning.Controls.Add(this.txtLimit);
            this.grpAquaplaning.Controls.Add(this.lblIntensity);
            this.grpAquaplaning.Controls.Add(this.txtIntensity);
            this.grpAquaplaning.Controls.Add(this.lblTextureDepth);
            this.grpAquaplaning.Controls.Add(this.txtTextureDepth);
            this.grpAquaplaning.Controls.Add(this.lblIntersect);
            this.grpAquaplaning.Controls.Add(this.lblTerminator);
            this.grpAquaplaning.Controls.Add(this.txtIntersection);
            this.grpAquaplaning.Controls.Add(this.txtTerminator);
            this.grpAquaplaning.Location = new System.Drawing.Point(13, 109);
            this.grpAquaplaning.Name = "grpAquaplaning";
            this.grpAquaplaning.Size = new System.Drawing.Size(274, 291);
            this.grpAquaplaning.TabIndex = 4;
            this.grpAquaplaning.TabStop = false;
            this.grpAquaplaning.Text = "Aquaplaning";
            // 
            // chkFriction
            // 
            this.chkFriction.AutoSize = true;
            this.chkFriction.Location = new System.Drawing.Point(153, 168);
            this.chkFriction.Name = "chkFriction";
            this.chkFriction.Size = new System.Drawing.Size(44, 17);
            this.chkFriction.TabIndex = 27;
            this.chkFriction.Text = "Yes";
            this.chkFriction.UseVisualStyleBackColor = true;
            this.chkFriction.CheckedChanged += new System.EventHandler(this.chkFriction_CheckedChanged);
            // 
            // lblFriction
            // 
            this.lblFriction.AutoSize = true;
            this.lblFriction.Location = new System.Drawing.Point(7, 169);
            this.lblFriction.Name = "lblFriction";
            this.lblFriction.Size = new System.Drawing.Size(111, 13);
            this.lblFriction.TabIndex = 25;
            this.lblFriction.Text = "Friction demand high?";
            // 
            // cmbDesignSpeed
            // 
            this.cmbDesignSpeed.FormattingEnabled = true;
            this.cmbDesignSpeed.Location = new System.Drawing.Point(153, 134);
            this.cmbDesignSpeed.Name = "cmbDesignSpeed";
            this.cmbDesignSpeed.Size = new System.Drawing.Size(100, 21);
            this.cmbDesignSpeed.TabIndex = 24;
            this.cmbDesignSpeed.SelectedIndexChanged += new System.EventHandler(this.cmbDesignSpeed_SelectedIndexChanged);
            // 
            // lblDesignSpeed
            // 
            this.lblDesignSpeed.AutoSize = true;
            this.lblDesignSpeed.Location = new System.Drawing.Point(7, 137);
            this.lblDesignSpeed.Name = "lblDesignSpeed";
            this.lblDesignSpeed.Size = new System.Drawing.Size(106, 13);
            this.lblDesignSpeed.TabIndex = 23;
            this.lblDesignSpeed.Text = "Design speed (km/h)";
            // 
            // btnTerminator
            // 
            this.btnTerminator.Image = ((System.Drawing.Image)(resources.GetObject("btnTerminator.Image")));
            this.btnTerminator.Location = new System.Drawing.Point(3, 38);
            this.btnTerminator.Name = "btnTerminator";
            this.btnTerminator.Size = new System.Drawing.Size(25, 25);
            this.btnTerminator.TabIndex = 21;
            this.btnTerminator.UseVisualStyleBackColor = true;
            this.btnTerminator.Click += new System.EventHandler(this.btnTerminator_Click);
            // 
            // lblAquaplaningCalcs2
            // 
            this.lblAquaplaningCalcs2.AutoSize = true;
            this.lblAquaplaningCalcs2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAquaplaningCalcs2.Location = new System.Drawing.Point(7, 248);
            this.lblAquaplaningCalcs2.Name = "lblAquaplaningCalcs2";
            this.lblAquaplaningCalcs2.Size = new System.Drawing.Size(108, 13);
            this.lblAquaplaningCalcs2.TabIndex = 20;
            this.lblAquaplaningCalcs2.Text = "lblAquaplaningCalcs2";
            // 
            // lblAquaplaningCalcs1
            // 
            this.lblAquaplaningCalcs1.AutoSize = true;
            this.lblAquaplaningCalcs1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAquaplaningCalcs1.Location = new System.Drawing.Point(7, 226);
            this.lblAquaplaningCalcs1.Name = "lblAquaplaningCalcs1";
            this.lblAquaplaningCalcs1.Size = new System.Drawing.Size(108, 13);
            this.lblAquaplaningCalcs1.TabIndex = 19;
            this.lblAquaplaningCalcs1.Text = "lblAquaplaningCalcs1";
            // 
            // lblAquaplaningResult
            // 
            this.lblAquaplaningResult.AutoSize = true;
            this.lblAquaplaningResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAquaplaningResult.Location = new System.Drawing.Point(5, 267);
            this.lblAquaplaningResult.Name = "lblAquaplaningResult";
            this.lblAquaplaningResult.Size = new System.Drawing.Size(156, 16);
            this.lblAquaplaningResult.TabIndex = 18;
            this.lblAquaplaningResult.Text = "lblAquaplaningResult";
            // 
            // lblLimit
            // 
            this.lblLimit.AutoSize = true;
            this.lblLimit.Location = new System.Drawing.Point(8, 199);
            this.lblLimit.Name = "lblLimit";
            this.lblLimit.Size = new System.Drawing.Size(115, 13);
            this.lblLimit.TabIndex = 17;
            this.lblLimit.Text = "Aquaplaning Limit (mm)";
            // 
            // txtLimit
            // 
            this.txtLimit.Location = new System.Drawing.Point(154, 196);
            this.txtLimit.Name = "txtLimit";
            this.txtLimit.Size = new System.Drawing.Size(100, 20);
            this.txtLimit.TabIndex = 16;
            // 
            // lblIntensity
            // 
            this.lblIntensity.AutoSize = true;
            this.lblIntensity.Location = new System.Drawing.Point(7, 107);
            this.lblIntensity.Name = "lblIntensity";
            this.lblIntensity.Size = new System.Drawing.Size(123, 13);
            this.lblIntensity.TabIndex = 15;
            this.lblIntensity.Text = "Rainfall Intensity (mm/hr)";
            // 
            // txtIntensity
            // 
            this.txtIntensity.Location = new System.Drawing.Point(153, 104);
            this.txtIntensity.Name = "txtIntensity";
            this.txtIntensity.Size = new System.Drawing.Size(100, 20);
            this.txtIntensity.TabIndex = 14;
            // 
            // lblTextureDepth
            // 
            this.lblTextureDepth.AutoSize = true;
            this.lblTextureDepth.Location = new System.Drawing.Point(7, 77);
            this.lblTextureDepth.Name = "lblTextureDepth";
            this.lblTextureDepth.Size = new System.Drawing.Size(98, 13);
            this.lblTextureDepth.TabIndex = 13;
            this.lblTextureDepth.Text = "Texture depth (mm)";
            // 
            // txtTextureDepth
            // 
            this.txtTextureDepth.Location = new System.Drawing.Point(153, 74);
            this.txtTextureDepth.Name = "txtTextureDepth";
            this.txtTextureDepth.Size = new System.Drawing.Size(100, 20);
            this.txtTextureDepth.TabIndex = 12;
            // 
            // lblIntersect
            // 
            this.lblIntersect.AutoSize = true;
            this.lblIntersect.Location = new System.Drawing.Point(151, 20);
            this.lblIntersect.Name = "lblIntersect";
            this.lblIntersect.Size = new System.Drawing.Size(102, 13);
            this.lblIntersect.TabIndex = 3;
            this.lblIntersect.Text = "Intersection Number";
            // 
            // lblTerminator
            // 
            this.lblTerminator.AutoSize = true;
            this.lblTerminator.Location = new System.Drawing.Point(7, 20);
            this.lblTerminator.Name = "lblTerminator";
            this.lblTerminator.Size = new System.Drawing.Size(109, 13);
            this.lblTerminator.TabIndex = 2;
            this.lblTerminator.Text = "Point CodeTerminator";
            // 
            // txtIntersection
            // 
            this.txtIntersection.Location = new System.Drawing.Point(153, 41);
            this.txtIntersection.Name = "txtIntersection";
            this.txtIntersection.Size = new System.Drawing.Size(100, 20);
            this.txtIntersection.TabIndex = 1;
            // 
            // txtTerminator
            // 
            this.txtTerminator.Location = new System.Drawing.Point(34, 41);
            this.txtTerminator.Name = "txtTerminator";
            this.txtTerminator.Size = new System.Drawing.Size(100, 20);
            this.txtTerminator.TabIndex = 0;
            // 
            // lblWarnings
            // 
            this.lblWarnings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblWarnings.AutoSize = true;
            this.lblWarnings.Location = new System.Drawing.Point(10, 411);
            this.lblWarnings.Name = "lblWarnings";
            this.lblWarnings.Size = new System.Drawing.Size(62, 13);
            this.lblWarnings.TabIndex = 9;
            this.lblWarnings.Text = "lblWarnings";
            // 
            // lblCoordinates
            // 
            this.lblCoordinates.AutoSize = true;
            this.lblCoordinates.Location = new System.Drawing.Point(13, 61);
            this.lblCoordinates.Name = "lblCoordinates";
            this.lblCoordinates.Size = new System.Drawing.Size(66, 13);
            this.lblCoordinates.TabIndex = 10;
            this.lblCoordinates.Text = "Coordinates:";
            // 
            // txtCoordX
            // 
            this.txtCoordX.Location = new System.Drawing.Point(63, 79);
            this.txtCoordX.Name = "txtCoordX";
            this.txtCoordX.Size = new System.Drawing.Size(100, 20);
            this.txtCoordX.TabIndex = 11;
            // 
            // txtCoordY
            // 
            this.txtCoordY.Location = new System.Drawing.Point(187, 79);
            this.txtCoordY.Name = "txtCoordY";
            this.txtCoordY.Size = new System.Drawing.Size(100, 20);
            this.txtCoordY.TabIndex = 12;
            // 
            // lblX
            // 
            this.lblX.AutoSize = true;
            this.lblX.Location = new System.Drawing.Point(43, 83);
            this.lblX.Name = "lblX";
            this.lblX.Size = new System.Drawing.Size(17, 13);
            this.lblX.TabIndex = 13;
            this.lblX.Text = "X:";
            // 
            // lblY
            // 
            this.lblY.AutoSize = true;
            this.lblY.Location = new System.Drawing.Point(169, 82);
            this.lblY.Name = "lblY";
            this.lblY.Size = new System.Drawing.Size(17, 13);
            this.lblY.TabIndex = 14;
            this.lblY.Text = "Y:";
            // 
            // btnPoint
            // 
            this.btnPoint.Image = ((System.Drawing.Image)(resources.GetObject("btnPoint.Image")));
            this.btnPoint.Location = new System.Drawing.Point(16, 77);
            this.btnPoint.Name = "btnPoint";
            this.btnPoint.Size = new System.Drawing.Size(25, 25);
            this.btnPoint.TabIndex = 22;
            this.btnPoint.UseVisualStyleBackColor = true;
            this.btnPoint.Click += new System.EventHandler(this.btnPoint_Click);
            // 
            // btnReport
            // 
            this.btnReport.Location = new System.Drawing.Point(212, 406);
            this.btnReport.Name = "btnReport";
            this.btnReport.Size = new System.Drawing.Size(75, 23);
            this.btnReport.TabIndex = 23;
            this.btnReport.Text = "Report";
            this.btnReport.UseVisualStyleBackColor = true;
            this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
            // 
            // frmDrip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(299, 441);
            this.Controls.Add(this.btnReport);
            this.Controls.Add(this.btnPoint);
            this.Controls.Add(this.lblY);
            this.Controls.Add(this.lblX);
            this.Controls.Add(this.txtCoordY);
            this.Controls.Add(this.txtCoordX);
            this.Controls.Add(this.lblCoordinates);
            this.Controls.Add(this.lblWarnings);
            this.Controls.Add(this.grpAquaplaning);
            this.Controls.Add(this.btnDrip);
            this.Controls.Add(this.cmbSurface);
            this.Controls.Add(this.lblSurface);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(315, 480);
            this.MinimumSize = new System.Drawing.Size(315, 480);
            this.Name = "frmDrip";
            this.Text = "Drip";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDrip_FormClosing);
            this.Load += new System.EventHandler(this.frmDrip_Load);
            this.grpAquaplaning.ResumeLayout(false);
            this.grpAquaplaning.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblSurface;
        private System.Windows.Forms.ComboBox cmbSurface;
        private System.Windows.Forms.Button btnDrip;
        private System.Windows.Forms.GroupBox grpAquaplaning;
        private System.Windows.Forms.Label lblIntersect;
        private System.Windows.Forms.Label lblTerminator;
        private System.Windows.Forms.TextBox txtIntersection;
        private System.Windows.Forms.TextBox txtTerminator;
        private System.Windows.Forms.Label lblLimit;
        private System.Windows.Forms.TextBox txtLimit;
        private System.Windows.Forms.Label lblIntensity;
        private System.Windows.Forms.TextBox txtIntensity;
        private System.Windows.Forms.Label lblTextureDepth;
        private System.Windows.Forms.TextBox txtTextureDepth;
        private System.Windows.Forms.Label lblAquaplaningCalcs2;
        private System.Windows.Forms.Label lblAquaplaningCalcs1;
        private System.Windows.Forms.Label lblAquaplaningResult;
        private System.Windows.Forms.Label lblWarnings;
        private System.Windows.Forms.Button btnTerminator;
        private System.Windows.Forms.Label lblCoordinates;
        private System.Windows.Forms.TextBox txtCoordX;
        private System.Windows.Forms.TextBox txtCoordY;
        private System.Windows.Forms.Label lblX;
        private System.Windows.Forms.Label lblY;
        private System.Windows.Forms.Button btnPoint;
        private System.Windows.Forms.Label lblDesignSpeed;
        private System.Windows.Forms.Button btnReport;
        private System.Windows.Forms.ComboBox cmbDesignSpeed;
        private System.Windows.Forms.Label lblFriction;
        private System.Windows.Forms.CheckBox chkFriction;
    }
}
