using System;
using Renlera.Common.Data;

namespace Renlera.DEC.UI
{
	/// <summary>
	/// The caller's part: fills a declaration from the file named on the command line and prints
	/// its transit goods inspection-release form.
	/// </summary>
	public class Example
	{
		[STAThread]
		public static void Main(string[] args)
		{
			DecEntity entity = new DecEntity();
			entity.ReadXml(args[0]);
			new TrnExamRpt(entity).Print();
		}
	}
}
