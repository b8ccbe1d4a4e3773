/*
 * Collects print options for TrnExamRpt in a modal dialog: print layout, copy count, top and left
 * margins and target printer. The constructor fills the printer list from the installed printers,
 * then restores the layout, margins and printer stored under the TRN registry key, using defaults
 * where a value is missing. Clicking Print copies the control values into the public rptParams and
 * closes with DialogResult.OK. TrnExamRpt.Print reads rptParams only after that result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using Renlera.Common.Data;
using Renlera.Common;

namespace Renlera.DEC.UI
{
	/// <summary>
	/// Summary description for TrnExamDlg.
	/// </summary>
	public class TrnExamDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Filled only by btnPrint_Click, so it holds default values until the dialog is accepted
		/// with Print.
		/// </summary>
		public TrnExamRpt.Params rptParams;

		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.RadioButton Standard;
		private System.Windows.Forms.ComboBox Printers;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton ContentOnly;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown numUpDownPageCount;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown numUpDownUpPageMargin;
		private System.Windows.Forms.NumericUpDown numUpDownLeftMargin;
		private System.Windows.Forms.Label label7;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TrnExamDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// 打印机装载
			foreach ( String printer in PrinterSettings.InstalledPrinters )
				Printers.Items.Add( printer );
			// groupBox1 初值
			string m_printType = string.Empty;
			string m_topMargin = string.Empty,m_leftMargin = string.Empty;
			string m_printer="";
			// Any registry read failure is swallowed, so the values not yet read stay empty and
			// the defaults below apply.
			try
			{
				m_printType = RegEdit.GetRegistry("TRN","TrnPrintMode").ToString();
				m_topMargin = RegEdit.GetRegistry("TRN","TopMargin").ToString();
				m_leftMargin = RegEdit.GetRegistry("TRN","LeftMargin").ToString();
				m_printer = RegEdit.GetRegistry("TRN","printer").ToString();
			}
			catch{}
			// Any stored mode other than "1", including empty, selects Standard.
			if ( m_printType == "1" )
				ContentOnly.Checked = true;
			else
				Standard.Checked = true;
			
			// An empty stored margin gives 0, replacing the designer values of 140 and 170; a
			// stored "25" gives 25.
			this.numUpDownUpPageMargin.Value = m_topMargin==""?0:Convert.ToInt32(m_topMargin);
			this.numUpDownLeftMargin.Value = m_leftMargin==""?0:Convert.ToInt32(m_leftMargin);

			// 打印机初值
			PrinterSettings printerSet = new PrinterSettings();
			// The system default printer is preselected first, so the stored printer in the next
			// loop overrides it only when it is still installed.
			for ( int i = 0; i < Printers.Items.Count; i ++ )
				if ( Printers.Items[i].ToString() == printerSet.PrinterName )
				{
					Printers.SelectedIndex = i;
					break;
				}
			
			for ( int i = 0; i < Printers.Items.Count; i ++ )
				if ( Printers.Items[i].ToString() == m_printer )
				{
					Printers.SelectedIndex = i;
					break;
				}
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Standard = new System.Windows.Forms.RadioButton();
			this.btnPrint = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.Printers = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.ContentOnly = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.numUpDownPageCount = new System.Windows.Forms.NumericUpDown();
			this.numUpDownUpPageMargin = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.numUpDownLeftMargin = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numUpDownPageCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numUpDownUpPageMargin)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numUpDownLeftMargin)).BeginInit();
			this.SuspendLayout();
			// 
			// Standard
			// 
			this.Standard.Checked = true;
			this.Standard.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.Standard.Location = new System.Drawing.Point(48, 32);
			this.Standard.Name = "Standard";
			this.Standard.Size = new System.Drawing.Size(88, 24);
			this.Standard.TabIndex = 2;
			this.Standard.TabStop = true;
			this.Standard.Text = "标准格式";
			// 
			// btnPrint
			// 
			this.btnPrint.Location = new System.Drawing.Point(112, 224);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.TabIndex = 8;
			this.btnPrint.Text = "打印";
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(248, 224);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "取消";
			// 
			// Printers
			// 
			this.Printers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Printers.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.Printers.Location = new System.Drawing.Point(17, 192);
			this.Printers.Name = "Printers";
			this.Printers.Size = new System.Drawing.Size(400, 22);
			this.Printers.TabIndex = 7;
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.label2.Location = new System.Drawing.Point(16, 168);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 23);
			this.label2.TabIndex = 6;
			this.label2.Text = "打印机：";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.ContentOnly,
																					this.Standard});
			this.groupBox1.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.groupBox1.Location = new System.Drawing.Point(16, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(184, 128);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = " 打印格式";
			// 
			// ContentOnly
			// 
			this.ContentOnly.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.ContentOnly.Location = new System.Drawing.Point(48, 72);
			this.ContentOnly.Name = "ContentOnly";
			this.ContentOnly.Size = new System.Drawing.Size(88, 24);
			this.ContentOnly.TabIndex = 1;
			this.ContentOnly.Text = "套打格式";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.label1.Location = new System.Drawing.Point(248, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 23);
			this.label1.TabIndex = 10;
			this.label1.Text = "打印份数：";
			// 
			// numUpDownPageCount
			// 
			this.numUpDownPageCount.Location = new System.Drawing.Point(256, 48);
			this.numUpDownPageCount.Name = "numUpDownPageCount";
			this.numUpDownPageCount.TabIndex = 11;
			this.numUpDownPageCount.Value = new System.Decimal(new int[] {
																			 1,
																			 0,
																			 0,
																			 0});
			// 
			// numUpDownUpPageMargin
			// 
			this.numUpDownUpPageMargin.Location = new System.Drawing.Point(288, 104);
			this.numUpDownUpPageMargin.Maximum = new System.Decimal(new int[] {
																				  10000,
																				  0,
																				  0,
																				  0});
			this.numUpDownUpPageMargin.Name = "numUpDownUpPageMargin";
			this.numUpDownUpPageMargin.Size = new System.Drawing.Size(72, 21);
			this.numUpDownUpPageMargin.TabIndex = 13;
			this.numUpDownUpPageMargin.Value = new System.Decimal(new int[] {
																				140,
																				0,
																				0,
																				0});
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.label3.Location = new System.Drawing.Point(248, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 23);
			this.label3.TabIndex = 12;
			this.label3.Text = "打印页边距：";
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.label4.Location = new System.Drawing.Point(248, 104);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 16);
			this.label4.TabIndex = 12;
			this.label4.Text = "上：";
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.label5.Location = new System.Drawing.Point(248, 136);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(40, 16);
			this.label5.TabIndex = 12;
			this.label5.Text = "左：";
			// 
			// numUpDownLeftMargin
			// 
			this.numUpDownLeftMargin.Location = new System.Drawing.Point(288, 136);
			this.numUpDownLeftMargin.Maximum = new System.Decimal(new int[] {
																				10000,
																				0,
																				0,
																				0});
			this.numUpDownLeftMargin.Name = "numUpDownLeftMargin";
			this.numUpDownLeftMargin.Size = new System.Drawing.Size(72, 21);
			this.numUpDownLeftMargin.TabIndex = 13;
			this.numUpDownLeftMargin.Value = new System.Decimal(new int[] {
																			  170,
																			  0,
																			  0,
																			  0});
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.label6.Location = new System.Drawing.Point(368, 104);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(40, 16);
			this.label6.TabIndex = 12;
			this.label6.Text = "像素";
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.label7.Location = new System.Drawing.Point(368, 136);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(40, 16);
			this.label7.TabIndex = 12;
			this.label7.Text = "像素";
			// 
			// TrnExamDlg
			// 
			this.AcceptButton = this.btnPrint;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(434, 279);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.numUpDownUpPageMargin,
																		  this.label3,
																		  this.numUpDownPageCount,
																		  this.label1,
																		  this.label2,
																		  this.Printers,
																		  this.btnCancel,
																		  this.btnPrint,
																		  this.groupBox1,
																		  this.label4,
																		  this.label5,
																		  this.numUpDownLeftMargin,
																		  this.label6,
																		  this.label7});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TrnExamDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "海关转关货物验放单打印";
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numUpDownPageCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numUpDownUpPageMargin)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numUpDownLeftMargin)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void btnPrint_Click(object sender, System.EventArgs e)
		{
			// Value has no fraction digits here, so 140 becomes "140" and then 140.
			rptParams.pageUpMargin = Int32.Parse(this.numUpDownUpPageMargin.Value.ToString());
			rptParams.pageLeftMargin = Int32.Parse(this.numUpDownLeftMargin.Value.ToString());
			rptParams.pageCount = Int32.Parse(this.numUpDownPageCount.Value.ToString());
			if ( this.Standard.Checked )
				rptParams.printContentOnly =false;
			else
				rptParams.printContentOnly = true;

			rptParams.printerName = this.Printers.SelectedItem.ToString();

			// Only this OK result lets Print continue; Cancel or closing the window leaves
			// rptParams unused.
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
