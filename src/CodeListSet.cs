using System;
using System.Data;

namespace Renlera.Common.Data
{
	/// <summary>
	/// The code lists, each a table of CODE and NAME in CodeLists.xml.
	/// </summary>
	public enum CodeLists
	{
		DecPort		// 关区
	}

	public class CodeListSet : DataSet
	{
		public static CodeListSet CLS = new CodeListSet();

		public CodeListSet()
		{
			this.ReadXml(typeof(CodeListSet).Assembly.GetManifestResourceStream("CodeLists.xml"));
		}

		/// <summary>
		/// The name of a code; a code not in the list gives an empty string.
		/// </summary>
		public string Code2Value(CodeLists codeList, string code)
		{
			foreach (DataRow row in this.Tables[codeList.ToString()].Rows)
				if (row["CODE"].ToString() == code)
					return row["NAME"].ToString();
			return string.Empty;
		}
	}
}
