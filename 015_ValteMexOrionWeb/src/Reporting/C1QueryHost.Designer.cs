using System.ComponentModel;

namespace ValteMex.Orion.Web.Reporting
{
    partial class C1QueryHost
    {
        private IContainer components;
        private AxC1Query80.AxC1Query c1query;
        private AxC1Query80.AxC1QueryFrame c1fields;
        private AxC1Query80.AxC1QueryFrame c1filter;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(C1QueryHost));
            this.c1query = new AxC1Query80.AxC1Query();
            this.c1fields = new AxC1Query80.AxC1QueryFrame();
            this.c1filter = new AxC1Query80.AxC1QueryFrame();
            ((ISupportInitialize)(this.c1query)).BeginInit();
            ((ISupportInitialize)(this.c1fields)).BeginInit();
            ((ISupportInitialize)(this.c1filter)).BeginInit();
            this.SuspendLayout();
            this.c1query.DataSource = null;
            this.c1query.Enabled = true;
            this.c1query.Location = new System.Drawing.Point(12, 12);
            this.c1query.Name = "c1query";
            this.c1query.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("c1query.OcxState")));
            this.c1query.Size = new System.Drawing.Size(36, 36);
            this.c1query.TabIndex = 0;
            this.c1fields.Location = new System.Drawing.Point(54, 12);
            this.c1fields.Name = "c1fields";
            this.c1fields.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("c1fields.OcxState")));
            this.c1fields.Size = new System.Drawing.Size(192, 192);
            this.c1fields.TabIndex = 1;
            this.c1filter.Location = new System.Drawing.Point(252, 12);
            this.c1filter.Name = "c1filter";
            this.c1filter.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("c1filter.OcxState")));
            this.c1filter.Size = new System.Drawing.Size(192, 192);
            this.c1filter.TabIndex = 2;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(462, 220);
            this.Controls.Add(this.c1filter);
            this.Controls.Add(this.c1fields);
            this.Controls.Add(this.c1query);
            this.Name = "C1QueryHost";
            this.Text = "C1QueryHost";
            ((ISupportInitialize)(this.c1query)).EndInit();
            ((ISupportInitialize)(this.c1fields)).EndInit();
            ((ISupportInitialize)(this.c1filter)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
