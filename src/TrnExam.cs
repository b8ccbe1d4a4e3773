using System;
using System.ComponentModel;
using CrystalDecisions.CrystalReports.Engine;

namespace Renlera.DEC.UI
{
	/// <summary>
	/// The report class for TrnExam.rpt, the transit goods inspection-release form.
	/// </summary>
	public class TrnExam : ReportClass
	{
		public override string ResourceName
		{
			get { return "TrnExam.rpt"; }
			set { }
		}

		[Browsable(false)]
		public Section Section3
		{
			get { return this.ReportDefinition.Sections["Section3"]; }
		}
	}
}
