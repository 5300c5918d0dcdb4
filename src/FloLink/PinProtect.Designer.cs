namespace FloLink
{
    partial class PinProtect
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PinProtect));
            this.txtPin1 = new System.Windows.Forms.TextBox();
            this.txtPin2 = new System.Windows.Forms.TextBox();
            this.txtPin3 = new System.Windows.Forms.TextBox();
            this.txtPin4 = new System.Windows.Forms.TextBox();
            this.lblLine1 = new System.Windows.Forms.Label();
            this.lblLine2 = new System.Windows.Forms.Label();
            this.lblResult = new System.Windows.Forms.Label();
            this.skipPINEntry = new System.Windows.Forms.Button();
            this.toolTipSkipPINBtn = new System.Windows.Forms.ToolTip(this.components);
            this.cancelPINEntry = new System.Windows.Forms.Button();
            this.showPIN = new System.Windows.Forms.Button();
            this.linkForgotPIN = new System.Windows.Forms.LinkLabel();
            this.applyPIN = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtPin1
            // 
            this.txtPin1.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPin1.Location = new System.Drawing.Point(174, 129);
            this.txtPin1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtPin1.MaxLength = 1;
            this.txtPin1.Name = "txtPin1";
            this.txtPin1.Size = new System.Drawing.Size(49, 57);
            this.txtPin1.TabIndex = 0;
            this.txtPin1.Text = "0";
            this.txtPin1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtPin1.UseSystemPasswordChar = true;
            this.txtPin1.TextChanged += new System.EventHandler(this.txtPin1_TextChanged);
            this.txtPin1.Enter += new System.EventHandler(this.txtPin1_Enter);
            // 
            // txtPin2
            // 
            this.txtPin2.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPin2.Location = new System.Drawing.Point(234, 129);
            this.txtPin2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtPin2.MaxLength = 1;
            this.txtPin2.Name = "txtPin2";
            this.txtPin2.Size = new System.Drawing.Size(49, 57);
            this.txtPin2.TabIndex = 1;
            this.txtPin2.Text = "0";
            this.txtPin2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtPin2.UseSystemPasswordChar = true;
            this.txtPin2.TextChanged += new System.EventHandler(this.txtPin2_TextChanged);
            this.txtPin2.Enter += new System.EventHandler(this.txtPin2_Enter);
            // 
            // txtPin3
            // 
            this.txtPin3.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPin3.Location = new System.Drawing.Point(294, 129);
            this.txtPin3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtPin3.MaxLength = 1;
            this.txtPin3.Name = "txtPin3";
            this.txtPin3.Size = new System.Drawing.Size(49, 57);
            this.txtPin3.TabIndex = 2;
            this.txtPin3.Text = "0";
            this.txtPin3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtPin3.UseSystemPasswordChar = true;
            this.txtPin3.TextChanged += new System.EventHandler(this.txtPin3_TextChanged);
            this.txtPin3.Enter += new System.EventHandler(this.txtPin3_Enter);
            // 
            // txtPin4
            // 
            this.txtPin4.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPin4.Location = new System.Drawing.Point(354, 129);
            this.txtPin4.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtPin4.MaxLength = 1;
            this.txtPin4.Name = "txtPin4";
            this.txtPin4.Size = new System.Drawing.Size(49, 57);
            this.txtPin4.TabIndex = 3;
            this.txtPin4.Text = "0";
            this.txtPin4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtPin4.UseSystemPasswordChar = true;
            this.txtPin4.TextChanged += new System.EventHandler(this.txtPin4_TextChanged);
            this.txtPin4.Enter += new System.EventHandler(this.txtPin4_Enter);
            // 
            // lblLine1
            // 
            this.lblLine1.AutoSize = true;
            this.lblLine1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLine1.Location = new System.Drawing.Point(68, 38);
            this.lblLine1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLine1.Name = "lblLine1";
            this.lblLine1.Size = new System.Drawing.Size(478, 29);
            this.lblLine1.TabIndex = 4;
            this.lblLine1.Text = "This flow meter is protected by a PIN code. ";
            // 
            // lblLine2
            // 
            this.lblLine2.AutoSize = true;
            this.lblLine2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLine2.Location = new System.Drawing.Point(18, 69);
            this.lblLine2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblLine2.Name = "lblLine2";
            this.lblLine2.Size = new System.Drawing.Size(552, 29);
            this.lblLine2.TabIndex = 5;
            this.lblLine2.Text = "Enter the PIN code below to unlock the flow meter.";
            // 
            // lblResult
            // 
            this.lblResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblResult.ForeColor = System.Drawing.Color.Red;
            this.lblResult.Location = new System.Drawing.Point(18, 246);
            this.lblResult.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(548, 31);
            this.lblResult.TabIndex = 6;
            this.lblResult.Text = "Incorrect PIN";
            this.lblResult.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblResult.Visible = false;
            // 
            // skipPINEntry
            // 
            this.skipPINEntry.Location = new System.Drawing.Point(445, 253);
            this.skipPINEntry.Name = "skipPINEntry";
            this.skipPINEntry.Size = new System.Drawing.Size(128, 43);
            this.skipPINEntry.TabIndex = 4;
            this.skipPINEntry.Text = "&Skip PIN";
            this.toolTipSkipPINBtn.SetToolTip(this.skipPINEntry, "View meter settings in a read-only state.");
            this.skipPINEntry.UseVisualStyleBackColor = true;
            this.skipPINEntry.Click += new System.EventHandler(this.skipPIN);
            // 
            // cancelPINEntry
            // 
            this.cancelPINEntry.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelPINEntry.Location = new System.Drawing.Point(12, 253);
            this.cancelPINEntry.Name = "cancelPINEntry";
            this.cancelPINEntry.Size = new System.Drawing.Size(128, 43);
            this.cancelPINEntry.TabIndex = 5;
            this.cancelPINEntry.Text = "&Cancel";
            this.toolTipSkipPINBtn.SetToolTip(this.cancelPINEntry, "Return back to the meter selection window");
            this.cancelPINEntry.UseVisualStyleBackColor = true;
            this.cancelPINEntry.Click += new System.EventHandler(this.cancelPINEntry_Click);
            // 
            // showPIN
            // 
            this.showPIN.Location = new System.Drawing.Point(410, 139);
            this.showPIN.Name = "showPIN";
            this.showPIN.Size = new System.Drawing.Size(75, 38);
            this.showPIN.TabIndex = 6;
            this.showPIN.Text = "Sh&ow";
            this.showPIN.UseVisualStyleBackColor = true;
            this.showPIN.MouseDown += new System.Windows.Forms.MouseEventHandler(this.showPIN_MouseDown);
            this.showPIN.MouseUp += new System.Windows.Forms.MouseEventHandler(this.showPIN_MouseUp);
            // 
            // linkForgotPIN
            // 
            this.linkForgotPIN.AutoSize = true;
            this.linkForgotPIN.Location = new System.Drawing.Point(241, 195);
            this.linkForgotPIN.Name = "linkForgotPIN";
            this.linkForgotPIN.Size = new System.Drawing.Size(95, 20);
            this.linkForgotPIN.TabIndex = 8;
            this.linkForgotPIN.TabStop = true;
            this.linkForgotPIN.Text = "Forgot PIN?";
            this.linkForgotPIN.Click += new System.EventHandler(this.forgotPINLink_Click);
            // 
            // applyPIN
            // 
            this.applyPIN.Enabled = false;
            this.applyPIN.Location = new System.Drawing.Point(445, 204);
            this.applyPIN.Name = "applyPIN";
            this.applyPIN.Size = new System.Drawing.Size(128, 43);
            this.applyPIN.TabIndex = 9;
            this.applyPIN.Text = "&Apply";
            this.applyPIN.UseVisualStyleBackColor = true;
            this.applyPIN.Visible = false;
            this.applyPIN.Click += new System.EventHandler(this.btnApplyPIN);
            // 
            // PinProtect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.CancelButton = this.cancelPINEntry;
            this.ClientSize = new System.Drawing.Size(585, 306);
            this.Controls.Add(this.applyPIN);
            this.Controls.Add(this.linkForgotPIN);
            this.Controls.Add(this.cancelPINEntry);
            this.Controls.Add(this.showPIN);
            this.Controls.Add(this.skipPINEntry);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.lblLine2);
            this.Controls.Add(this.lblLine1);
            this.Controls.Add(this.txtPin4);
            this.Controls.Add(this.txtPin3);
            this.Controls.Add(this.txtPin2);
            this.Controls.Add(this.txtPin1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PinProtect";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PIN Entry";
            this.Load += new System.EventHandler(this.PinProtect_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtPin1;
        private System.Windows.Forms.TextBox txtPin2;
        private System.Windows.Forms.TextBox txtPin3;
        private System.Windows.Forms.TextBox txtPin4;
        private System.Windows.Forms.Label lblLine1;
        private System.Windows.Forms.Label lblLine2;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.Button skipPINEntry;
        private System.Windows.Forms.ToolTip toolTipSkipPINBtn;
        private System.Windows.Forms.Button showPIN;
        private System.Windows.Forms.Button cancelPINEntry;
        private System.Windows.Forms.LinkLabel linkForgotPIN;
        private System.Windows.Forms.Button applyPIN;
    }
}
