/*
 * Lists the serial port names present when the form is built and sends the chosen name to
 * subscribers of a static event when OK is pressed. Because the event is static, subscribers hear
 * the choice from any instance of this form.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;

namespace RDSUpdate
{
	/// <summary>
	/// Chooses the COM port of the head unit.
	/// </summary>
	public class COM : System.Windows.Forms.Form
	{
		public delegate void SetCOMPortNameDelegate(string PortName);
		public static event SetCOMPortNameDelegate SetCOMPortNameEvent;

		private System.Windows.Forms.Form m_InstanceRef;

		public System.Windows.Forms.Form InstanceRef
		{
			set { m_InstanceRef = value; }
			get { return m_InstanceRef; }
		}

		private System.Windows.Forms.ComboBox PortComboBox;
		private System.Windows.Forms.Button OKButton;

		public COM()
		{
			InitializeComponent();

			this.PortComboBox.Items.AddRange(SerialPort.GetPortNames());
		}

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			if (SetCOMPortNameEvent != null)
			{
				// The combo box text can be typed as well as picked, and it starts as "COM1".
				SetCOMPortNameEvent(this.PortComboBox.Text);
			}
			// Hiding rather than closing keeps the form so it can be shown again.
			this.Hide();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.PortComboBox = new System.Windows.Forms.ComboBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// PortComboBox
			// 
			this.PortComboBox.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.PortComboBox.Location = new System.Drawing.Point(12, 12);
			this.PortComboBox.Name = "PortComboBox";
			this.PortComboBox.Size = new System.Drawing.Size(176, 28);
			this.PortComboBox.Text = "COM1";
			// 
			// OKButton
			// 
			this.OKButton.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.OKButton.Location = new System.Drawing.Point(12, 52);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(176, 35);
			this.OKButton.Text = "OK";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// COM
			// 
			this.AcceptButton = this.OKButton;
			this.ClientSize = new System.Drawing.Size(200, 99);
			this.ControlBox = false;
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.PortComboBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "COM";
			this.Text = "COM";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
