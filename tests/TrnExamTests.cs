/*
 * Tests the transit print dialog and report end to end by driving real Windows Forms. Before each
 * test, FormTest clears the saved TRN settings and any PDF output. While Answering runs, a 100 ms
 * timer finds each newly visible form, fills in and closes the print dialog, and records and
 * closes message boxes. Printed pages come from PDF files in one folder, which pdftotext reads
 * once lpstat shows no pending jobs. TrnExamDlgTests checks which saved settings the dialog loads,
 * and TrnExamRptTests prints declaration.xml and checks the pages, captions, values and positions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Renlera.Common.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Renlera.DEC.UI
{
	/// <summary>
	/// Runs the code under test as a user would: a Windows Forms timer answers the print dialog
	/// through its own controls and records the message boxes shown; printed pages are read back
	/// from the CUPS PDF queue's files.
	/// </summary>
	public abstract class FormTest : IDisposable
	{
		/// <summary>
		/// Every test uses this one folder, which is why test parallelization is off and the
		/// constructor empties the folder first.
		/// </summary>
		protected static readonly string PdfFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
		protected readonly List<string> Messages = new List<string>();
		private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		/// <summary>
		/// Holds the forms already handled. HashSet.Add returns false for a form seen before, so
		/// each dialog is answered once even though the timer ticks again while it is still open.
		/// </summary>
		private readonly HashSet<Form> answered = new HashSet<Form>();
		/// <summary>
		/// Answering sets setDialog and accept, and the tick handler reads them.
		/// </summary>
		private Action<TrnExamDlg> setDialog;
		private bool accept;

		protected FormTest()
		{
			// Deleting the TRN key, with no error when it is absent, starts each test with no
			// saved settings. SaveSettings creates the key again.
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Renlera\TRN", false);
			if (Directory.Exists(PdfFolder))
				foreach (string pdf in Directory.GetFiles(PdfFolder, "*.pdf"))
					File.Delete(pdf);
			// A Windows Forms timer ticks through the message loop that ShowDialog runs on this
			// thread, so the handler can reach the modal forms directly.
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// ToList copies the matching forms first, because pressing a button closes a form
				// and would change OpenForms during the loop.
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && answered.Add(f)).ToList())
					if (form is TrnExamDlg)
					{
						// set runs before the button press, so the control values it changes are
						// the ones the dialog reads when it closes.
						if (setDialog != null)
							setDialog((TrnExamDlg)form);
						((Button)(accept ? form.AcceptButton : form.CancelButton)).PerformClick();
					}
					else if (form.GetType().Name == "MessageBoxForm")
					{
						// Reads the message text by reflection from a private field of the
						// runtime's own message box form. This ties the test to that class's
						// internal field name.
						Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
						((Button)form.AcceptButton).PerformClick();
					}
			};
		}

		/// <summary>
		/// Answers the dialogs opened while this runs: sets the print dialog with set, then
		/// presses Print when accept is true, else Cancel.
		/// </summary>
		protected void Answering(Action run, Action<TrnExamDlg> set = null, bool accept = true)
		{
			setDialog = set;
			this.accept = accept;
			timer.Start();
			// The timer stops even if run throws, so no tick fires outside run.
			try { run(); }
			finally { timer.Stop(); }
		}

		protected static T Find<T>(Form form, string name) where T : Control
		{
			// Find searches nested controls as well. A name that is not found leaves the array
			// empty, and indexing it throws IndexOutOfRangeException.
			return (T)form.Controls.Find(name, true)[0];
		}

		protected static void SaveSettings(params string[] nameValues)
		{
			// Arguments come in name, value pairs and are stored as strings. An odd count throws
			// on the missing value.
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Renlera\TRN"))
				for (int i = 0; i < nameValues.Length; i += 2)
					key.SetValue(nameValues[i], nameValues[i + 1]);
		}

		/// <summary>
		/// Waits until CUPS has no job left, then reads the printed pages in job order.
		/// </summary>
		protected static List<string> Pages(string pdftotextOption = "-layout")
		{
			// Polls lpstat -o every 100 ms, up to 600 times (about a minute). Empty trimmed output
			// means no job is queued. After the limit it reads whatever files exist.
			for (int i = 0; i < 600 && Run("lpstat", "-o") != string.Empty; i++)
				Thread.Sleep(100);
			if (!Directory.Exists(PdfFolder))
				return new List<string>();
			// Orders files by the number after job_, parsed as an integer so job_10 follows job_9.
			// A name without that pattern makes Int32.Parse throw on the empty group. The trailing
			// "-" sends pdftotext's text to standard output.
			return Directory.GetFiles(PdfFolder, "*.pdf")
				.OrderBy(pdf => Int32.Parse(Regex.Match(pdf, @"job_(\d+)").Groups[1].Value))
				.Select(pdf => Run("pdftotext", pdftotextOption + " \"" + pdf + "\" -")).ToList();
		}

		private static string Run(string program, string arguments)
		{
			ProcessStartInfo start = new ProcessStartInfo(program, arguments);
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.StandardOutputEncoding = Encoding.UTF8;
			using (Process process = Process.Start(start))
			{
				// Reading all output before WaitForExit keeps a full pipe from blocking the child
				// process.
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				// Trimmed, so an idle lpstat compares equal to string.Empty.
				return output.Trim();
			}
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}

	public class TrnExamDlgTests : FormTest
	{
		private TrnExamDlg Answer(bool accept, DialogResult expected)
		{
			TrnExamDlg dlg = new TrnExamDlg();
			DialogResult result = DialogResult.None;
			// ShowDialog returns only after the timer presses Print or Cancel, so result is that
			// button's DialogResult.
			Answering(() => result = dlg.ShowDialog(), null, accept);
			Assert.Equal(expected, result);
			return dlg;
		}

		[Fact]
		public void OpensWithTheSavedSettingsAndHandsThemBack()
		{
			SaveSettings("TrnPrintMode", "1", "TopMargin", "30", "LeftMargin", "40", "printer", "PDF2");
			TrnExamRpt.Params saved = Answer(true, DialogResult.OK).rptParams;
			Assert.True(saved.printContentOnly);
			Assert.Equal(30, saved.pageUpMargin);
			Assert.Equal(40, saved.pageLeftMargin);
			Assert.Equal("PDF2", saved.printerName);
			// No page count was saved, so the dialog starts at 1.
			Assert.Equal(1, saved.pageCount);
		}

		[Fact]
		public void WithNoneSavedOpensWithTheDefaults()
		{
			TrnExamRpt.Params saved = Answer(true, DialogResult.OK).rptParams;
			Assert.False(saved.printContentOnly);
			Assert.Equal(0, saved.pageUpMargin);
			Assert.Equal(0, saved.pageLeftMargin);
			Assert.Equal(new PrinterSettings().PrinterName, saved.printerName);
		}

		[Fact]
		public void AMissingValueSkipsTheReadsAfterIt()
		{
			// TopMargin is left out, so reading stops there. TrnPrintMode, read before it, still
			// applies, while LeftMargin and printer keep their defaults.
			SaveSettings("TrnPrintMode", "1", "LeftMargin", "40", "printer", "PDF2");
			TrnExamRpt.Params saved = Answer(true, DialogResult.OK).rptParams;
			Assert.True(saved.printContentOnly);
			Assert.Equal(0, saved.pageLeftMargin);
			Assert.Equal(new PrinterSettings().PrinterName, saved.printerName);
		}

		[Fact]
		public void CancelGivesCancel()
		{
			Assert.Null(Answer(false, DialogResult.Cancel).rptParams.printerName);
		}
	}

	public class TrnExamRptTests : FormTest
	{
		private readonly DecEntity entity = new DecEntity();

		public TrnExamRptTests()
		{
			// xUnit builds a new instance for each test, so each test gets a fresh entity and may
			// change its rows freely.
			entity.ReadXml("declaration.xml");
		}

		/// <summary>
		/// Runs the whole print under Answering, then waits for the queue and returns the pages.
		/// </summary>
		private List<string> Print(Action<TrnExamDlg> set = null, bool accept = true, string pdftotextOption = "-layout")
		{
			Answering(() => new TrnExamRpt(entity).Print(), set, accept);
			return Pages(pdftotextOption);
		}

		private static string Line(string page, string caption)
		{
			// Takes the first page line containing caption and collapses the spacing -layout adds
			// into single spaces. If no line has the caption, First throws.
			return Regex.Replace(page.Split('\n').First(line => line.Contains(caption)), @"\s+", " ").Trim();
		}

		private static void AssertInOrder(string page, params string[] texts)
		{
			for (int i = 1; i < texts.Length; i++)
				Assert.True(page.IndexOf(texts[i - 1]) < page.IndexOf(texts[i]), texts[i - 1] + " before " + texts[i]);
		}

		[Fact]
		public void PrintsOnePagePerNineContainersInOrder()
		{
			// The containers split nine on the first page and the rest on the second. The title,
			// the ninth container and its seal appear only on page one, while the head and footer
			// fields repeat on every page.
			List<string> pages = Print();
			Assert.Equal(2, pages.Count);
			AssertInOrder(pages[0], "MSKU7001231", "OOLU1870052", "TGHU1234563", "CBHU3002214", "EISU9003315",
				"TCLU5550107", "APZU6006631", "SEGU2007749", "TRHU8008851");
			AssertInOrder(pages[1], "CSNU6184411", "HLXU4004428");
			Assert.Contains("海关转关货物验放单", pages[0]);
			Assert.DoesNotContain("海关转关货物验放单", pages[1]);
			Assert.DoesNotContain("TRHU8008851", pages[1]);
			Assert.DoesNotContain("SL0009", pages[1]);
			foreach (string page in pages)
			{
				Assert.Contains("220120261213000123", Line(page, "转关单号："));
				Assert.Contains("二次转关", Line(page, "转关类型："));
				Assert.Contains("COSCO ASIA", Line(page, "运输工具名称："));
				Assert.Contains("087E", Line(page, "航次号："));
				Assert.Contains("COSU6184412", Line(page, "提运单号："));
				Assert.Contains("98765.4", Line(page, "毛重："));
				Assert.Contains("上海远通报关有限公司", Line(page, "申报单位："));
				Assert.Contains("吴淞海关", Line(page, "进境地海关："));
			}
		}

		[Fact]
		public void ExportTurnsThePortCaption()
		{
			// An E flag swaps the entry-port caption for the exit-port caption, and the port name
			// stays the same.
			entity.decMessStatus.Rows[0]["I_E_FLAG"] = "E";
			string page = Print()[0];
			Assert.Contains("吴淞海关", Line(page, "出境地海关："));
			Assert.DoesNotContain("进境地海关：", page);
		}

		[Fact]
		public void ContentOnlyPrintsTheDataWithoutCaptions()
		{
			// Checking ContentOnly drops every caption and column heading but keeps the values.
			string page = Print(dlg => Find<RadioButton>(dlg, "ContentOnly").Checked = true)[0];
			Assert.Contains("220120261213000123", page);
			Assert.Contains("MSKU7001231", page);
			Assert.Contains("吴淞海关", page);
			Assert.DoesNotContain("转关单号：", page);
			Assert.DoesNotContain("集装箱号", page);
			Assert.DoesNotContain("进境地海关：", page);
		}

		[Fact]
		public void MarginsFromTheDialogMoveThePage()
		{
			// -bbox makes pdftotext list each word with its coordinates in points, which the regex
			// reads for the title.
			string page = Print(dlg =>
			{
				Find<NumericUpDown>(dlg, "numUpDownUpPageMargin").Value = 200;
				Find<NumericUpDown>(dlg, "numUpDownLeftMargin").Value = 1440;
			}, true, "-bbox")[0];
			// The layout puts the title at 250 points from the left and 25 from the top; the
			// margins, in twips, add 72 and 10 points.
			Match title = Regex.Match(page, "xMin=\"([0-9.]+)\" yMin=\"([0-9.]+)\"[^>]*>海关转关货物验放单<");
			Assert.InRange(Double.Parse(title.Groups[1].Value), 322, 323);
			Assert.InRange(Double.Parse(title.Groups[2].Value), 35, 40);
		}

		[Fact]
		public void NoContainersGivesOnePageWithHeadAndFooter()
		{
			// With no container rows, one page is still printed, with head and footer fields.
			entity.decTrnContainer.Rows.Clear();
			List<string> pages = Print();
			Assert.Single(pages);
			Assert.Contains("220120261213000123", Line(pages[0], "转关单号："));
			Assert.Contains("吴淞海关", Line(pages[0], "进境地海关："));
		}

		[Theory]
		[InlineData("5", "COSCO ASIA", "087E", "COSU6184412", "COSCO ASIA", "UN9305609", "087E/COSU6184412")]
		[InlineData("5", "COSCO ASIA", null, "COSU6184412", "COSCO ASIA", "UN9305609", "COSU6184412")]
		[InlineData("5", "COSCO ASIA", "087E", null, "COSCO ASIA", "UN9305609", "087E")]
		[InlineData("2", "", "087E", "COSU6184412", "UN9305609", "087E", "COSU6184412")]
		public void ShipVoyageAndBillFollowTheTrafficMode(string mode, string shipNameEn, string voyageNo, string billNo,
			string shipPrinted, string voyagePrinted, string billPrinted)
		{
			// Worked cases: mode 5 prints SHIP_NAME_EN as the ship, SHIP_ID as the voyage and
			// VOYAGE_NO/BILL_NO as the bill, or just the one present when the other is null. Mode
			// 2 prints SHIP_ID as the ship, VOYAGE_NO as the voyage and BILL_NO alone as the bill.
			entity.decTrnHead.Rows[0]["NATIVE_TRAF_MODE"] = mode;
			DataRowSet(entity.decTrnList.Rows[0], "SHIP_NAME_EN", shipNameEn, "VOYAGE_NO", voyageNo, "BILL_NO", billNo);
			string page = Print()[0];
			Assert.Equal("运输工具名称： " + shipPrinted + " 航次号： " + voyagePrinted, Line(page, "航次号："));
			Assert.EndsWith("提运单号： " + billPrinted, Line(page, "提运单号："));
		}

		[Theory]
		[InlineData("1", "2201202612130001转关单已审结放行", "提前报关", "2201202612130001")]
		[InlineData(null, "220120261213000", "", "")]
		public void TransitTypeAndReturnNumber(string transFlag, string retExplain, string typePrinted, string numberPrinted)
		{
			// A RET_EXPLAIN starting with 16 digits followed by text prints those 16 digits, while
			// a 15-character one prints no number. TRANS_FLAG null prints no type.
			DataRowSet(entity.decTrnHead.Rows[0], "TRANS_FLAG", transFlag);
			entity.trnMessStatus.Rows[0]["RET_EXPLAIN"] = retExplain;
			string page = Print()[0];
			// Trim removes the trailing space when nothing is expected after the caption, to match
			// Line's trimmed output.
			Assert.EndsWith(("转关类型： " + typePrinted).Trim(), Line(page, "转关类型："));
			Assert.EndsWith(("回执编号： " + numberPrinted).Trim(), Line(page, "回执编号："));
		}

		[Fact]
		public void TwoCopiesPrintEveryPageTwiceWithTheTitleOnEachFirstPage()
		{
			// Two copies give four pages, ordered first, second, first, second, with the title on
			// pages one and three.
			List<string> pages = Print(dlg => Find<NumericUpDown>(dlg, "numUpDownPageCount").Value = 2);
			Assert.Equal(4, pages.Count);
			Assert.Equal(new[] { true, false, true, false }, pages.Select(page => page.Contains("海关转关货物验放单")));
			Assert.Contains("CSNU6184411", pages[3]);
		}

		[Fact]
		public void CancelPrintsNothing()
		{
			// Pressing Cancel sends no job, so no PDF file appears.
			Assert.Empty(Print(null, false));
		}

		[Fact]
		public void NoEntryDateShowsTheErrorAndPrintsNothing()
		{
			// A DBNull entry date makes printing fail: one message box with the error text is
			// shown and nothing prints.
			entity.decTrnList.Rows[0]["IE_DATE"] = DBNull.Value;
			Assert.Empty(Print());
			Assert.StartsWith("系统运行出现异常", Assert.Single(Messages));
		}

		private static void DataRowSet(System.Data.DataRow row, params string[] nameValues)
		{
			// A null value is stored as DBNull.Value, because a DataRow column refuses plain null.
			for (int i = 0; i < nameValues.Length; i += 2)
				row[nameValues[i]] = (object)nameValues[i + 1] ?? DBNull.Value;
		}
	}
}
