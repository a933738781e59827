namespace TViewClient
{
    partial class TViewRegistrationForm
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
            this.ipAddressTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.ipPortTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.sensorNameHeadingLabel = new System.Windows.Forms.Label();
            this.port4SensorName = new System.Windows.Forms.TextBox();
            this.port4StaticLabel = new System.Windows.Forms.Label();
            this.port3SensorName = new System.Windows.Forms.TextBox();
            this.port3StaticLabel = new System.Windows.Forms.Label();
            this.port2SensorName = new System.Windows.Forms.TextBox();
            this.port2StaticLabel = new System.Windows.Forms.Label();
            this.port1SensorName = new System.Windows.Forms.TextBox();
            this.port1StaticLabel = new System.Windows.Forms.Label();
            this.deviceInfoLabel = new System.Windows.Forms.Label();
            this.deviceInfoStaticLabel = new System.Windows.Forms.Label();
            this.serialNumberLabel = new System.Windows.Forms.Label();
            this.serialNumberStaticLabel = new System.Windows.Forms.Label();
            this.deviceTypeLabel = new System.Windows.Forms.Label();
            this.deviceTypeStaticLabel = new System.Windows.Forms.Label();
            this.deviceName = new System.Windows.Forms.TextBox();
            this.deviceNameStaticLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.connectButton = new System.Windows.Forms.Button();
            this.resetButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.alertEmail = new System.Windows.Forms.TextBox();
            this.alertEmailLabel = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ipAddressTextBox
            // 
            this.ipAddressTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ipAddressTextBox.ForeColor = System.Drawing.Color.Blue;
            this.ipAddressTextBox.Location = new System.Drawing.Point(109, 18);
            this.ipAddressTextBox.Name = "ipAddressTextBox";
            this.ipAddressTextBox.Size = new System.Drawing.Size(142, 26);
            this.ipAddressTextBox.TabIndex = 1;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(217, 485);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 7;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // ipPortTextBox
            // 
            this.ipPortTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ipPortTextBox.ForeColor = System.Drawing.Color.Blue;
            this.ipPortTextBox.Location = new System.Drawing.Point(305, 18);
            this.ipPortTextBox.Name = "ipPortTextBox";
            this.ipPortTextBox.Size = new System.Drawing.Size(59, 26);
            this.ipPortTextBox.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(257, 21);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 26);
            this.label4.TabIndex = 11;
            this.label4.Text = "Port:";
            // 
            // sensorNameHeadingLabel
            // 
            this.sensorNameHeadingLabel.AutoSize = true;
            this.sensorNameHeadingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sensorNameHeadingLabel.Location = new System.Drawing.Point(40, 286);
            this.sensorNameHeadingLabel.Name = "sensorNameHeadingLabel";
            this.sensorNameHeadingLabel.Size = new System.Drawing.Size(345, 20);
            this.sensorNameHeadingLabel.TabIndex = 55;
            this.sensorNameHeadingLabel.Text = "Firmware Version does not allow sensor naming";
            // 
            // port4SensorName
            // 
            this.port4SensorName.Enabled = false;
            this.port4SensorName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.port4SensorName.ForeColor = System.Drawing.Color.Blue;
            this.port4SensorName.Location = new System.Drawing.Point(137, 423);
            this.port4SensorName.Name = "port4SensorName";
            this.port4SensorName.Size = new System.Drawing.Size(339, 26);
            this.port4SensorName.TabIndex = 54;
            this.port4SensorName.Visible = false;
            // 
            // port4StaticLabel
            // 
            this.port4StaticLabel.AutoSize = true;
            this.port4StaticLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.port4StaticLabel.Location = new System.Drawing.Point(53, 426);
            this.port4StaticLabel.Name = "port4StaticLabel";
            this.port4StaticLabel.Size = new System.Drawing.Size(55, 20);
            this.port4StaticLabel.TabIndex = 53;
            this.port4StaticLabel.Text = "Port 4:";
            this.port4StaticLabel.Visible = false;
            // 
            // port3SensorName
            // 
            this.port3SensorName.Enabled = false;
            this.port3SensorName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.port3SensorName.ForeColor = System.Drawing.Color.Blue;
            this.port3SensorName.Location = new System.Drawing.Point(137, 391);
            this.port3SensorName.Name = "port3SensorName";
            this.port3SensorName.Size = new System.Drawing.Size(339, 26);
            this.port3SensorName.TabIndex = 52;
            this.port3SensorName.Visible = false;
            // 
            // port3StaticLabel
            // 
            this.port3StaticLabel.AutoSize = true;
            this.port3StaticLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.port3StaticLabel.Location = new System.Drawing.Point(53, 394);
            this.port3StaticLabel.Name = "port3StaticLabel";
            this.port3StaticLabel.Size = new System.Drawing.Size(55, 20);
            this.port3StaticLabel.TabIndex = 51;
            this.port3StaticLabel.Text = "Port 3:";
            this.port3StaticLabel.Visible = false;
            // 
            // port2SensorName
            // 
            this.port2SensorName.Enabled = false;
            this.port2SensorName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.port2SensorName.ForeColor = System.Drawing.Color.Blue;
            this.port2SensorName.Location = new System.Drawing.Point(137, 359);
            this.port2SensorName.Name = "port2SensorName";
            this.port2SensorName.Size = new System.Drawing.Size(339, 26);
            this.port2SensorName.TabIndex = 50;
            this.port2SensorName.Visible = false;
            // 
            // port2StaticLabel
            // 
            this.port2StaticLabel.AutoSize = true;
            this.port2StaticLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.port2StaticLabel.Location = new System.Drawing.Point(53, 362);
            this.port2StaticLabel.Name = "port2StaticLabel";
            this.port2StaticLabel.Size = new System.Drawing.Size(55, 20);
            this.port2StaticLabel.TabIndex = 49;
            this.port2StaticLabel.Text = "Port 2:";
            this.port2StaticLabel.Visible = false;
            // 
            // port1SensorName
            // 
            this.port1SensorName.Enabled = false;
            this.port1SensorName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.port1SensorName.ForeColor = System.Drawing.Color.Blue;
            this.port1SensorName.Location = new System.Drawing.Point(137, 327);
            this.port1SensorName.Name = "port1SensorName";
            this.port1SensorName.Size = new System.Drawing.Size(339, 26);
            this.port1SensorName.TabIndex = 48;
            this.port1SensorName.Visible = false;
            // 
            // port1StaticLabel
            // 
            this.port1StaticLabel.AutoSize = true;
            this.port1StaticLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.port1StaticLabel.Location = new System.Drawing.Point(53, 330);
            this.port1StaticLabel.Name = "port1StaticLabel";
            this.port1StaticLabel.Size = new System.Drawing.Size(55, 20);
            this.port1StaticLabel.TabIndex = 47;
            this.port1StaticLabel.Text = "Port 1:";
            this.port1StaticLabel.Visible = false;
            // 
            // deviceInfoLabel
            // 
            this.deviceInfoLabel.AutoSize = true;
            this.deviceInfoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deviceInfoLabel.ForeColor = System.Drawing.Color.Blue;
            this.deviceInfoLabel.Location = new System.Drawing.Point(386, 124);
            this.deviceInfoLabel.Name = "deviceInfoLabel";
            this.deviceInfoLabel.Size = new System.Drawing.Size(76, 20);
            this.deviceInfoLabel.TabIndex = 46;
            this.deviceInfoLabel.Text = "Unknown";
            // 
            // deviceInfoStaticLabel
            // 
            this.deviceInfoStaticLabel.AutoSize = true;
            this.deviceInfoStaticLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deviceInfoStaticLabel.Location = new System.Drawing.Point(284, 124);
            this.deviceInfoStaticLabel.Name = "deviceInfoStaticLabel";
            this.deviceInfoStaticLabel.Size = new System.Drawing.Size(78, 20);
            this.deviceInfoStaticLabel.TabIndex = 45;
            this.deviceInfoStaticLabel.Text = "Firmware:";
            // 
            // serialNumberLabel
            // 
            this.serialNumberLabel.AutoSize = true;
            this.serialNumberLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.serialNumberLabel.ForeColor = System.Drawing.Color.Blue;
            this.serialNumberLabel.Location = new System.Drawing.Point(133, 161);
            this.serialNumberLabel.Name = "serialNumberLabel";
            this.serialNumberLabel.Size = new System.Drawing.Size(76, 20);
            this.serialNumberLabel.TabIndex = 42;
            this.serialNumberLabel.Text = "Unknown";
            // 
            // serialNumberStaticLabel
            // 
            this.serialNumberStaticLabel.AutoSize = true;
            this.serialNumberStaticLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.serialNumberStaticLabel.Location = new System.Drawing.Point(14, 161);
            this.serialNumberStaticLabel.Name = "serialNumberStaticLabel";
            this.serialNumberStaticLabel.Size = new System.Drawing.Size(113, 20);
            this.serialNumberStaticLabel.TabIndex = 41;
            this.serialNumberStaticLabel.Text = "Serial Number:";
            // 
            // deviceTypeLabel
            // 
            this.deviceTypeLabel.AutoSize = true;
            this.deviceTypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deviceTypeLabel.ForeColor = System.Drawing.Color.Blue;
            this.deviceTypeLabel.Location = new System.Drawing.Point(133, 124);
            this.deviceTypeLabel.Name = "deviceTypeLabel";
            this.deviceTypeLabel.Size = new System.Drawing.Size(76, 20);
            this.deviceTypeLabel.TabIndex = 40;
            this.deviceTypeLabel.Text = "Unknown";
            // 
            // deviceTypeStaticLabel
            // 
            this.deviceTypeStaticLabel.AutoSize = true;
            this.deviceTypeStaticLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deviceTypeStaticLabel.Location = new System.Drawing.Point(28, 124);
            this.deviceTypeStaticLabel.Name = "deviceTypeStaticLabel";
            this.deviceTypeStaticLabel.Size = new System.Drawing.Size(99, 20);
            this.deviceTypeStaticLabel.TabIndex = 39;
            this.deviceTypeStaticLabel.Text = "Device Type:";
            // 
            // deviceName
            // 
            this.deviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deviceName.Location = new System.Drawing.Point(137, 87);
            this.deviceName.Name = "deviceName";
            this.deviceName.Size = new System.Drawing.Size(339, 26);
            this.deviceName.TabIndex = 37;
            // 
            // deviceNameStaticLabel
            // 
            this.deviceNameStaticLabel.AutoSize = true;
            this.deviceNameStaticLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deviceNameStaticLabel.Location = new System.Drawing.Point(5, 90);
            this.deviceNameStaticLabel.Name = "deviceNameStaticLabel";
            this.deviceNameStaticLabel.Size = new System.Drawing.Size(126, 20);
            this.deviceNameStaticLabel.TabIndex = 38;
            this.deviceNameStaticLabel.Text = "Device Location:";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.DarkKhaki;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.connectButton);
            this.panel1.Controls.Add(this.ipAddressTextBox);
            this.panel1.Controls.Add(this.ipPortTextBox);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(484, 69);
            this.panel1.TabIndex = 56;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 20);
            this.label1.TabIndex = 14;
            this.label1.Text = "IP Address:";
            // 
            // connectButton
            // 
            this.connectButton.FlatAppearance.BorderSize = 5;
            this.connectButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.connectButton.Location = new System.Drawing.Point(377, 18);
            this.connectButton.Name = "connectButton";
            this.connectButton.Size = new System.Drawing.Size(75, 23);
            this.connectButton.TabIndex = 13;
            this.connectButton.Text = "CONNECT";
            this.connectButton.UseVisualStyleBackColor = true;
            this.connectButton.Click += new System.EventHandler(this.ConnectButton_Click);
            // 
            // resetButton
            // 
            this.resetButton.Location = new System.Drawing.Point(45, 485);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(75, 23);
            this.resetButton.TabIndex = 57;
            this.resetButton.Text = "RESET";
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.ResetButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(390, 485);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 58;
            this.cancelButton.Text = "CANCEL";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // alertEmail
            // 
            this.alertEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertEmail.ForeColor = System.Drawing.Color.Blue;
            this.alertEmail.Location = new System.Drawing.Point(137, 197);
            this.alertEmail.Multiline = true;
            this.alertEmail.Name = "alertEmail";
            this.alertEmail.Size = new System.Drawing.Size(339, 86);
            this.alertEmail.TabIndex = 59;
            // 
            // alertEmailLabel
            // 
            this.alertEmailLabel.AutoSize = true;
            this.alertEmailLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertEmailLabel.Location = new System.Drawing.Point(34, 197);
            this.alertEmailLabel.Name = "alertEmailLabel";
            this.alertEmailLabel.Size = new System.Drawing.Size(97, 20);
            this.alertEmailLabel.TabIndex = 60;
            this.alertEmailLabel.Text = "Alert Emails:";
            // 
            // TViewRegistrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DarkKhaki;
            this.ClientSize = new System.Drawing.Size(508, 524);
            this.Controls.Add(this.alertEmail);
            this.Controls.Add(this.alertEmailLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.resetButton);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.sensorNameHeadingLabel);
            this.Controls.Add(this.port4SensorName);
            this.Controls.Add(this.port4StaticLabel);
            this.Controls.Add(this.port3SensorName);
            this.Controls.Add(this.port3StaticLabel);
            this.Controls.Add(this.port2SensorName);
            this.Controls.Add(this.port2StaticLabel);
            this.Controls.Add(this.port1SensorName);
            this.Controls.Add(this.port1StaticLabel);
            this.Controls.Add(this.deviceInfoLabel);
            this.Controls.Add(this.deviceInfoStaticLabel);
            this.Controls.Add(this.serialNumberLabel);
            this.Controls.Add(this.serialNumberStaticLabel);
            this.Controls.Add(this.deviceTypeLabel);
            this.Controls.Add(this.deviceTypeStaticLabel);
            this.Controls.Add(this.deviceName);
            this.Controls.Add(this.deviceNameStaticLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "TViewRegistrationForm";
            this.Text = "TViewRegistrationForm";
            this.Load += new System.EventHandler(this.TViewRegistrationForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.TextBox ipAddressTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.TextBox ipPortTextBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label sensorNameHeadingLabel;
        private System.Windows.Forms.TextBox port4SensorName;
        private System.Windows.Forms.Label port4StaticLabel;
        private System.Windows.Forms.TextBox port3SensorName;
        private System.Windows.Forms.Label port3StaticLabel;
        private System.Windows.Forms.TextBox port2SensorName;
        private System.Windows.Forms.Label port2StaticLabel;
        private System.Windows.Forms.TextBox port1SensorName;
        private System.Windows.Forms.Label port1StaticLabel;
        private System.Windows.Forms.Label deviceInfoLabel;
        private System.Windows.Forms.Label deviceInfoStaticLabel;
        private System.Windows.Forms.Label serialNumberLabel;
        private System.Windows.Forms.Label serialNumberStaticLabel;
        private System.Windows.Forms.Label deviceTypeLabel;
        private System.Windows.Forms.Label deviceTypeStaticLabel;
        private System.Windows.Forms.TextBox deviceName;
        private System.Windows.Forms.Label deviceNameStaticLabel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button connectButton;
        private System.Windows.Forms.Button resetButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TextBox alertEmail;
        private System.Windows.Forms.Label alertEmailLabel;
        private System.Windows.Forms.Label label1;
    }
}
