/*
 * Declares a declaration's schema as a DataSet. The constructor creates each table and its named
 * columns before any data is read, so ReadXml fills these tables. Columns added by name alone hold
 * strings, while IE_DATE holds DateTime and CONTA_SN holds int.
 */
using System;
using System.Data;

namespace Renlera.Common.Data
{
	/// <summary>
	/// A declaration: the tables of its head, transit head, lists, containers and goods, and
	/// message status. The caller fills it, e.g. with ReadXml.
	/// </summary>
	public class DecEntity : DataSet
	{
		public DataTable decMessStatus;
		public DataTable decTrnHead;
		public DataTable decTrnList;
		public DataTable decTrnContainer;
		public DataTable decTrnGoods;
		public DataTable decTrnContaGoods;
		public DataTable trnMessStatus;
		public DataTable decHead;

		public DecEntity()
		{
			// DataSetName becomes the root element name when the set is written as XML.
			this.DataSetName = "DecEntity";
			decMessStatus = AddTable("decMessStatus", "I_E_FLAG");
			decTrnHead = AddTable("decTrnHead", "TURN_NO", "TRANS_FLAG", "NATIVE_TRAF_MODE", "CONTRACTOR_NAME", "NATIVE_SHIP_NAME", "TRAF_CUSTOMS_NO", "CONTA_COUNT");
			decTrnList = AddTable("decTrnList", "SHIP_NAME_EN", "SHIP_ID", "VOYAGE_NO", "BILL_NO");
			decTrnList.Columns.Add("IE_DATE", typeof(DateTime));
			decTrnContainer = AddTable("decTrnContainer", "RECORD_NUMBER", "CONTA_NO", "TRANS_NAME", "CONTA_MODEL", "SEAL_NO");
			decTrnContainer.Columns.Add("CONTA_SN", typeof(int));
			decTrnGoods = AddTable("decTrnGoods");
			decTrnContaGoods = AddTable("decTrnContaGoods");
			trnMessStatus = AddTable("trnMessStatus", "I_E_FLAG", "RET_EXPLAIN", "NOTICE_DATE", "AGENT_NAME");
			decHead = AddTable("decHead", "PACK_NO", "GROSS_WT", "I_E_PORT");
		}

		/// <summary>
		/// Adds the table under tableName with one string column for each name given, and returns
		/// it. Passing no names gives a table with no columns. A table name already in Tables
		/// throws.
		/// </summary>
		private DataTable AddTable(string tableName, params string[] columnNames)
		{
			DataTable table = this.Tables.Add(tableName);
			foreach (string columnName in columnNames)
				table.Columns.Add(columnName);
			return table;
		}
	}
}
