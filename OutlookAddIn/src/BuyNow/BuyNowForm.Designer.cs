namespace OutlookAddIn.BuyNow
{
    partial class BuyNowForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.topPanel = new System.Windows.Forms.Panel();
            this.middlePanel = new System.Windows.Forms.Panel();
            this.enterProductKeyRadio = new System.Windows.Forms.RadioButton();
            this.purchaseProductRadio = new System.Windows.Forms.RadioButton();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.back = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.next = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.middlePanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // topPanel
            // 
            this.topPanel.BackColor = System.Drawing.Color.Transparent;
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(0, 0);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(569, 51);
            this.topPanel.TabIndex = 0;
            this.topPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.topPanel_Paint);
            // 
            // middlePanel
            // 
            this.middlePanel.BackColor = System.Drawing.Color.Transparent;
            this.middlePanel.Controls.Add(this.enterProductKeyRadio);
            this.middlePanel.Controls.Add(this.purchaseProductRadio);
            this.middlePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.middlePanel.Location = new System.Drawing.Point(0, 51);
            this.middlePanel.Name = "middlePanel";
            this.middlePanel.Size = new System.Drawing.Size(569, 363);
            this.middlePanel.TabIndex = 1;
            // 
            // enterProductKeyRadio
            // 
            this.enterProductKeyRadio.AutoSize = true;
            this.enterProductKeyRadio.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.enterProductKeyRadio.Location = new System.Drawing.Point(170, 150);
            this.enterProductKeyRadio.Name = "enterProductKeyRadio";
            this.enterProductKeyRadio.Size = new System.Drawing.Size(173, 22);
            this.enterProductKeyRadio.TabIndex = 6;
            this.enterProductKeyRadio.Text = "Enter a product key";
            // 
            // purchaseProductRadio
            // 
            this.purchaseProductRadio.AutoSize = true;
            this.purchaseProductRadio.Checked = true;
            this.purchaseProductRadio.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.purchaseProductRadio.Location = new System.Drawing.Point(170, 105);
            this.purchaseProductRadio.Name = "purchaseProductRadio";
            this.purchaseProductRadio.Size = new System.Drawing.Size(204, 22);
            this.purchaseProductRadio.TabIndex = 5;
            this.purchaseProductRadio.TabStop = true;
            this.purchaseProductRadio.Text = "Purchase a product key";
            // 
            // bottomPanel
            // 
            this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
            this.bottomPanel.Controls.Add(this.back);
            this.bottomPanel.Controls.Add(this.cancel);
            this.bottomPanel.Controls.Add(this.next);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Location = new System.Drawing.Point(0, 365);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(569, 49);
            this.bottomPanel.TabIndex = 2;
            // 
            // back
            // 
            this.back.Enabled = false;
            this.back.Location = new System.Drawing.Point(392, 11);
            this.back.Name = "back";
            this.back.Size = new System.Drawing.Size(75, 23);
            this.back.TabIndex = 3;
            this.back.Text = "< Back";
            this.back.Click += new System.EventHandler(this.back_Click);
            // 
            // cancel
            // 
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel.Location = new System.Drawing.Point(280, 11);
            this.cancel.Name = "cancel";
            this.cancel.Size = new System.Drawing.Size(75, 23);
            this.cancel.TabIndex = 2;
            this.cancel.Text = "Cancel";
            // 
            // next
            // 
            this.next.Location = new System.Drawing.Point(479, 11);
            this.next.Name = "next";
            this.next.Size = new System.Drawing.Size(75, 23);
            this.next.TabIndex = 1;
            this.next.Text = "Next >";
            this.next.Click += new System.EventHandler(this.next_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // BuyNowForm
            // 
            this.AcceptButton = this.next;
            this.BackColor = System.Drawing.Color.Silver;
            this.BackgroundImage = global::OutlookAddIn.Properties.Resources.activation_options;
            this.CancelButton = this.cancel;
            this.ClientSize = new System.Drawing.Size(569, 414);
            this.Controls.Add(this.bottomPanel);
            this.Controls.Add(this.middlePanel);
            this.Controls.Add(this.topPanel);
            this.Name = "BuyNowForm";
            this.ShowInTaskbar = false;
            this.Text = "Buy QuickRoom 2.0 Now";
            this.middlePanel.ResumeLayout(false);
            this.middlePanel.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.Panel topPanel;
        private System.Windows.Forms.Panel middlePanel;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.RadioButton enterProductKeyRadio;
        private System.Windows.Forms.RadioButton purchaseProductRadio;
        private System.Windows.Forms.Button back;
        private System.Windows.Forms.Button cancel;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Button next;
    }
}
