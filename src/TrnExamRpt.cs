/*
 * Fills and prints the TrnExam report from the transit tables of a DecEntity. The constructor
 * caches the first row of each head table and the container tables, sorting containers and
 * counting them once. Print shows TrnExamDlg, sets the chosen printer and margins on a new report,
 * adjusts labels for export and for content-only mode, then prints the requested number of copies.
 * Each copy writes the header and footer text objects and, when containers exist, prints one page
 * per nine containers; every field is reached through _RptObj.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Printing;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CodeList = Renlera.Common.Data.CodeListSet;
using Renlera.Common.Data;

namespace Renlera.DEC.UI
{
	/// <summary>
	/// TrnExam 的摘要说明。
	/// </summary>
	public class TrnExamRpt
	{
		/// <summary>
		/// Filled by TrnExamDlg.btnPrint_Click; the margins are handed to the report's page margins
		/// unchanged.
		/// </summary>
		public struct Params
		{
			public bool printContentOnly ;			// 打印表格线
			public int pageCount;					// 打印份数
			public string printerName;				// 使用打印机
			public int Printer_Type;				// 打印机类型
			public int pageUpMargin;				// 打印上缩进
			public int pageLeftMargin;				// 打印左缩进
		}
		
		
		#region Initialize
		/// <summary>
		/// Number of container slots the report holds per page, numbered 1 to 9 in the field names.
		/// </summary>
		public const int ItemPerPage = 9;

		private string _IEFlag;
		private DecEntity decEntity;

		private DataRow _DecHead;
		private DataRow _TrnHead;
		private DataRow _TrnList;
		private DataTable _TrnContainer;
		private DataTable _TrnGoods;
		private DataTable _TrnContaGoods;
		private DataRow _TrnMessStatus;
		private TrnExam _rpt;
		
		private int contCount = 0;
		private int goodsCount = 0;
		private int contGoodsCount = 0;
		
		private int curPageNum = 1;
		private int curIndexInPage = 1;

		private PrintMsgDlg _msgDlg = null;
		/// <summary>
		/// Each head row is read at index 0, so the default views of those tables need at least one
		/// row.
		/// </summary>
		public TrnExamRpt( DecEntity aDecEntity )
		{
			this.decEntity = aDecEntity;

			_IEFlag = this.decEntity.decMessStatus.DefaultView[0].Row["I_E_FLAG"].ToString();
			_TrnHead = this.decEntity.decTrnHead.DefaultView[0].Row;
			_TrnList = this.decEntity.decTrnList.DefaultView[0].Row;
			_TrnContainer = this.decEntity.decTrnContainer;
			_TrnGoods = this.decEntity.decTrnGoods;
			_TrnContaGoods = this.decEntity.decTrnContaGoods;
			_TrnMessStatus = this.decEntity.trnMessStatus.DefaultView[0].Row;
			_DecHead = this.decEntity.decHead.DefaultView[0].Row;

			// Sorting by RECORD_NUMBER then CONTA_SN fixes the order in which PrintAll places
			// containers on pages.
			_TrnContainer.DefaultView.Sort = "RECORD_NUMBER,CONTA_SN";

			// Counts are taken once here, so rows added to the tables later are not printed.
			contCount = _TrnContainer.DefaultView.Count;
			goodsCount = _TrnGoods.DefaultView.Count;
			contGoodsCount = _TrnContaGoods.DefaultView.Count;
		}

		public TrnExam getTrnExam()
		{
			return _rpt;
		}
		
		/// <summary>
		/// Setting a value above ItemPerPage prints the current page, advances the page number and
		/// restarts at slot 1; the slot it lands on is then blanked.
		/// </summary>
		private int CurIndexInPage
		{
			set
			{
				curIndexInPage = value;
				if (curIndexInPage > ItemPerPage)
				{
					_rpt.PrintToPrinter(1, false, 0, 0);
					curPageNum++;
					curIndexInPage = 1;
				}
				this.FillBlank(curIndexInPage);
			}
			get
			{
				return curIndexInPage;
			}
		}
		#endregion
		#region Print
		public void Print()
		{
			TrnExamDlg _dlg = null;
			// 检查没有安装打印机时，立即返回	
			if ( PrinterSettings.InstalledPrinters.Count == 0 )
			{
				MessageBox.Show("您还没有安装打印机","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);
				return;
			}
			try
			{
				try
				{
					_dlg = new TrnExamDlg();
					if ( _dlg.ShowDialog() != DialogResult.OK )
					{
						return;
					}
					_msgDlg = new PrintMsgDlg();
					_msgDlg.SetMsg("正在初始化打印参数...");
					_msgDlg.Show();
					// The report exists only for this one Print call and is closed in the finally
					// block.
					this._rpt = new TrnExam();
					// 初始化报关单参数
					this._rpt.PrintOptions.PrinterName = _dlg.rptParams.printerName;
					// The margins are read, changed and written back through ApplyPageMargins to
					// take effect.
					PageMargins margins = this._rpt.PrintOptions.PageMargins;
					margins.leftMargin = _dlg.rptParams.pageLeftMargin;
					margins.topMargin = _dlg.rptParams.pageUpMargin;
					this._rpt.PrintOptions.ApplyPageMargins(margins);
					// Runs before _PrintContentOnly, which hides Text31 again in content-only mode
					// because its name starts with Text.
					if ( this._IEFlag == "E" )
						this.ChangeToExport();
					if ( _dlg.rptParams.printContentOnly )
						this._PrintContentOnly();
					// 打印张数
					_msgDlg.SetMsg("正在打印海关转关货物验放单...");
					// Each copy refills and prints the whole sheet; a count of 0 prints nothing.
					for (int i = 0; i < _dlg.rptParams.pageCount; i++)
						this._PrintSheet();
				}
				catch(Exception _e)
				{
					MessageBox.Show( "系统运行出现异常\n" + _e.Message );
				}
			}
			finally
			{
				// Runs on cancel and on error too; _rpt and _msgDlg are still null when the dialog
				// was cancelled.
				if ( this._rpt != null )
				{
					this._rpt.Close();
					this._rpt = null;
				}
				if ( _dlg != null )
					_dlg.Dispose();
				if( _msgDlg != null)
				{
					_msgDlg.Close();
					_msgDlg.Dispose();
				}
			}

		}

		private void ChangeToExport()
		{
			this._RptObj("Text31").Text = "出境地海关：";
		}

		private void _PrintSheet()
		{
			// With no containers, a single page carries only the header and footer, and the
			// container slots are left untouched.
			if ( this.contCount == 0 )
				PrintAllNoContainer();
			else
				PrintAll();
		}

		private void PrintAllNoContainer()
		{
			this._FillRptHead();
			this._FillRptFooter();
			this._rpt.PrintToPrinter(1, false, 0, 0);
		}

		private void PrintAll()
		{
			int pageIndex = 1;
			string title = _RptObj("TITLE").Text;
			// Steps nine containers at a time: 20 containers give pages starting at 0, 9 and 18,
			// the last holding two rows and seven blanks.
			for ( int ContIndex = 0; ContIndex < this.contCount; ContIndex += ItemPerPage )
			{
				// TITLE is blanked from the second page on, and set back after the last page for
				// the next copy.
				if (pageIndex!=1)
				{
					_RptObj("TITLE").Text = "";
				}
				this._FillRptHead();
				this._FillRptContainer(ContIndex);
				this._FillRptFooter();
				this._rpt.PrintToPrinter(1, false, 0, 0);
				pageIndex++;
			}
			_RptObj("TITLE").Text = title;
		}

		private void FillBillNo()
		{
			// In mode "5", a missing VOYAGE_NO gives BILL_NO, a missing BILL_NO gives VOYAGE_NO,
			// and both give for example "V01/B02"; other modes show BILL_NO.
			if(_TrnHead["NATIVE_TRAF_MODE"].ToString()=="5")
			{
				if(_TrnList.IsNull("VOYAGE_NO"))
					_RptObj("BILL_NO").Text = _TrnList["BILL_NO"].ToString();
				else
					_RptObj("BILL_NO").Text = _TrnList.IsNull("BILL_NO") ? _TrnList["VOYAGE_NO"].ToString() : _TrnList["VOYAGE_NO"].ToString() + "/" + _TrnList["BILL_NO"].ToString();
			}
			else
				_RptObj("BILL_NO").Text = _TrnList["BILL_NO"].ToString();
		}

		private void _FillRptHead()
		{
			_RptObj("TURN_NO").Text = _TrnHead["TURN_NO"].ToString();
			// Shows the first 16 characters of RET_EXPLAIN, or nothing when it is shorter than 16.
			_RptObj("TURN_NO2").Text = _TrnMessStatus["RET_EXPLAIN"].ToString().Length>=16?_TrnMessStatus["RET_EXPLAIN"].ToString().Substring(0,16):string.Empty;

			_RptObj("I_E_FLAG").Text = _TrnMessStatus["I_E_FLAG"].ToString() == "I" ? "进口" : "出口";
			string transFlag = _TrnHead.IsNull("TRANS_FLAG") ? string.Empty : _TrnHead["TRANS_FLAG"].ToString();

			if ( transFlag == "1" )					
				_RptObj("Trn_Type").Text = "提前报关";
			else if ( transFlag == "AA" )
				_RptObj("Trn_Type").Text = "二次转关";
			else
				_RptObj("Trn_Type").Text = "";


			string _ShipNameEn = _TrnList["SHIP_NAME_EN"].ToString();
			// Outside mode "5", an empty English ship name falls back to SHIP_ID; in mode "5",
			// SHIP_ID goes to VOYAGE_NO instead.
			if ( _TrnHead["NATIVE_TRAF_MODE"].ToString() != "5" && _ShipNameEn == string.Empty )
				_RptObj("SHIP_NAME_EN").Text = _TrnList["SHIP_ID"].ToString();
			else
				_RptObj("SHIP_NAME_EN").Text = _ShipNameEn;

			if (_TrnHead["NATIVE_TRAF_MODE"].ToString() == "5")
				this._RptObj("VOYAGE_NO").Text = _TrnList["SHIP_ID"].ToString();
			else
				this._RptObj("VOYAGE_NO").Text = _TrnList["VOYAGE_NO"].ToString();

			// IE_DATE must hold a DateTime for this cast; otherwise the exception surfaces in
			// Print's message box.
			this._RptObj("IE_DATE").Text = ((DateTime)_TrnList["IE_DATE"]).ToShortDateString();
			this.FillBillNo();

			if (_DecHead != null)
			{
				this._RptObj("PACK_NO").Text = _DecHead["PACK_NO"].ToString();
				this._RptObj("GROSS_WT").Text = _DecHead["GROSS_WT"].ToString();
			}
			else
			{
				this._RptObj("PACK_NO").Text = "";
				this._RptObj("GROSS_WT").Text = "";
			}
			
			this._RptObj("CONTRACTOR_NAME").Text = _TrnHead["CONTRACTOR_NAME"].ToString();
			this._RptObj("NATIVE_SHIP_NAME").Text = _TrnHead["NATIVE_SHIP_NAME"].ToString();
			this._RptObj("TRAF_CUSTOMS_NO").Text = _TrnHead["TRAF_CUSTOMS_NO"].ToString();
			this._RptObj("NOTICE_DATE").Text = _TrnMessStatus["NOTICE_DATE"].ToString();
			this._RptObj("CONTAAMOUNT").Text = _TrnHead.IsNull("CONTA_COUNT") ? string.Empty : _TrnHead["CONTA_COUNT"].ToString();
		}

		private void _FillRptContainer(int ContIndex)
		{
			// This uses the field rather than CurIndexInPage, so filling the nine slots never
			// triggers the property's page print.
			this.curIndexInPage = 1;
			for ( ; curIndexInPage <= ItemPerPage; curIndexInPage++, ContIndex++ )
			{
				if (ContIndex < this.contCount )
				{
					// The slot number is appended to each field name, giving CONTANO1 to CONTANO9
					// once _RptObj strips underscores.
					this._RptObj("CONTA_NO" + this.curIndexInPage).Text = _TrnContainer.DefaultView[ContIndex].Row["CONTA_NO"].ToString();
					this._RptObj("NATIVE_SHIP_NAME" + this.curIndexInPage).Text = _TrnContainer.DefaultView[ContIndex].Row["TRANS_NAME"].ToString();
					this._RptObj("CONTA_MODEL" + this.curIndexInPage).Text = _TrnContainer.DefaultView[ContIndex].Row["CONTA_MODEL"].ToString();
					this._RptObj("SEAL_NO" + this.curIndexInPage).Text = _TrnContainer.DefaultView[ContIndex].Row["SEAL_NO"].ToString();
				}

				else 
					FillBlank(curIndexInPage);
			}
		}

		private void _FillRptFooter()
		{
			this._RptObj("AGENT_NAME").Text = _TrnMessStatus["AGENT_NAME"].ToString();
			// Translates the port code into its display value through the DecPort code list.
			this._RptObj("I_E_PORT").Text = CodeList.CLS.Code2Value(Renlera.Common.Data.CodeLists.DecPort, _DecHead["I_E_PORT"].ToString());

			// The date is taken on each call, so every page carries the date it was filled.
			this._RptObj("P_DATE").Text = DateTime.Now.ToLongDateString();
		}

		private void FillBlank(int indexInPage)
		{
			this._RptObj("CONTA_NO" + indexInPage).Text = "";
			this._RptObj("NATIVE_SHIP_NAME" + indexInPage).Text = "";
			this._RptObj("CONTA_MODEL" + indexInPage).Text = "";
			this._RptObj("SEAL_NO" + indexInPage).Text = "";
		}

		/// <summary>
		/// Underscores are removed before lookup, so "TURN_NO2" finds the Section3 object named
		/// TURNNO2; a non-text object comes back null.
		/// </summary>
		private TextObject _RptObj(string objName)
		{
			return _rpt.Section3.ReportObjects[objName.Replace("_", string.Empty)] as TextObject;
		}

		private void _FillHead(string fieldName)
		{
			// A null column prints as an empty string.
			this._RptObj(fieldName).Text = _TrnHead.IsNull(fieldName) ? string.Empty : _TrnHead[fieldName].ToString();
		}

		private void _FillList(string fieldName)
		{
			this._RptObj(fieldName).Text = _TrnList.IsNull(fieldName) ? string.Empty : _TrnList[fieldName].ToString();
		}

		private void _FillHeadCode(Renlera.Common.Data.CodeLists codeList, string fieldName)
		{
			string fieldValue = _TrnHead.IsNull(fieldName) ? string.Empty : _TrnHead[fieldName].ToString();
			this._RptObj(fieldName).Text = CodeList.CLS.Code2Value(codeList, fieldValue);
		}

		/// <summary>
		/// Suppresses every box and line, and each text object whose name begins with "text" in any
		/// case, leaving only the filled fields visible.
		/// </summary>
		private void _PrintContentOnly()
		{
			(_rpt.Section3.ReportObjects["Box2"] as BoxObject).ObjectFormat.EnableSuppress = true;
			foreach ( object obj in this._rpt.Section3.ReportObjects )
			{
				if ( obj.GetType().ToString() == "CrystalDecisions.CrystalReports.Engine.BoxObject" )
				{
					(obj as BoxObject).ObjectFormat.EnableSuppress = true;
				}
				else if ( obj.GetType().ToString() == "CrystalDecisions.CrystalReports.Engine.LineObject" )
				{
					(obj as LineObject).ObjectFormat.EnableSuppress = true;
				}
				else if ( obj.GetType().ToString() == "CrystalDecisions.CrystalReports.Engine.TextObject" &&
					(obj as TextObject).Name.Substring(0,4).ToUpper() == "TEXT" )
				{
					(obj as TextObject).ObjectFormat.EnableSuppress = true;
				}
			}
                
		}

		#endregion
	}
}
