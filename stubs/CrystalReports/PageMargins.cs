// Stand-in for the Crystal Reports runtime, which can't be had here (see Engine.cs).
namespace CrystalDecisions.Shared
{
	/// <summary>
	/// Page margins in twips. A value type, so a copy read from PrintOptions changes nothing
	/// until it is handed to ApplyPageMargins.
	/// </summary>
	public struct PageMargins
	{
		public int leftMargin;
		public int topMargin;
		public int rightMargin;
		public int bottomMargin;
	}
}
