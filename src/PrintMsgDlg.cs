using System;
using System.Drawing;
using System.Windows.Forms;

namespace Renlera.DEC.UI
{
	/// <summary>
	/// Shows what printing is doing while it runs on the same thread.
	/// </summary>
	public class PrintMsgDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblMsg;

		public PrintMsgDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Paints the message at once, since no message loop runs while printing.
		/// </summary>
		public void SetMsg(string msg)
		{
			this.lblMsg.Text = msg;
			this.Refresh();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblMsg = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblMsg
			// 
			this.lblMsg.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.lblMsg.Location = new System.Drawing.Point(24, 32);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(280, 23);
			this.lblMsg.TabIndex = 0;
			// 
			// PrintMsgDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(328, 88);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.lblMsg});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "PrintMsgDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "打印";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
