namespace RaltaRo
{
    partial class frmResult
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
            txtEsito = new TextBox();
            SuspendLayout();
            // 
            // txtEsito
            // 
            txtEsito.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            txtEsito.Location = new Point(5, 5);
            txtEsito.Multiline = true;
            txtEsito.Name = "txtEsito";
            txtEsito.ScrollBars = ScrollBars.Vertical;
            txtEsito.Size = new Size(794, 551);
            txtEsito.TabIndex = 0;
            // 
            // frmResult
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(804, 561);
            Controls.Add(txtEsito);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "frmResult";
            Text = "Result";
            Load += frmResult_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private TextBox txtEsito;
    }
}
