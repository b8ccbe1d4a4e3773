// Stand-in for the Crystal Reports runtime, which can't be had here: a plain replacement with only
// the members that the project calls, and no formatting engine. A report's layout is a text file
// embedded beside its report class under the class's ResourceName, one object a line, tab
// separated: kind (Section, Text, Box or Line), name, "left top right bottom" in twips, and a text
// object's text. PrintToPrinter draws the objects that are not suppressed on one page through
// System.Drawing.Printing, moved by the applied page margins.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
	public class ReportDocument
	{
		private PrintOptions printOptions = new PrintOptions();
		protected ReportDefinition reportDefinition = new ReportDefinition();

		public PrintOptions PrintOptions
		{
			get { return printOptions; }
		}

		public virtual ReportDefinition ReportDefinition
		{
			get { return reportDefinition; }
		}

		public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
		{
			PrintDocument document = new PrintDocument();
			document.PrinterSettings.PrinterName = printOptions.PrinterName;
			document.PrinterSettings.Copies = (short)nCopies;
			document.PrinterSettings.Collate = collated;
			document.PrintPage += new PrintPageEventHandler(DrawPage);
			document.Print();
		}

		private void DrawPage(object sender, PrintPageEventArgs e)
		{
			PageMargins margins = printOptions.PageMargins;
			e.Graphics.PageUnit = GraphicsUnit.Point;
			using (Font font = new Font("SimSun", 10))
				foreach (Section section in ReportDefinition.Sections)
					foreach (ReportObject obj in section.ReportObjects)
						if (!obj.ObjectFormat.EnableSuppress)
							obj.Draw(e.Graphics, font, ToPoints(margins.leftMargin + obj.Left), ToPoints(margins.topMargin + obj.Top),
								ToPoints(margins.leftMargin + obj.Right), ToPoints(margins.topMargin + obj.Bottom));
		}

		private static float ToPoints(int twips)
		{
			return twips / 20f;
		}

		public void Close()
		{
		}
	}

	public class ReportClass : ReportDocument
	{
		public virtual string ResourceName
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Read from the layout embedded in the report class's assembly when first asked for.
		/// </summary>
		public override ReportDefinition ReportDefinition
		{
			get
			{
				if (reportDefinition.Sections.Count == 0)
					using (StreamReader reader = new StreamReader(GetType().Assembly.GetManifestResourceStream(ResourceName)))
						reportDefinition.Load(reader);
				return reportDefinition;
			}
		}
	}

	public class ReportDefinition
	{
		public readonly Sections Sections = new Sections();

		internal void Load(TextReader reader)
		{
			Section section = null;
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string[] parts = line.Split('\t');
				if (parts[0] == "Section")
				{
					section = new Section(parts[1]);
					Sections.Add(section);
					continue;
				}
				ReportObject obj;
				if (parts[0] == "Text")
					obj = new TextObject(parts.Length > 3 ? parts[3] : string.Empty);
				else if (parts[0] == "Box")
					obj = new BoxObject();
				else if (parts[0] == "Line")
					obj = new LineObject();
				else
					continue;
				obj.Name = parts[1];
				string[] position = parts[2].Split(' ');
				obj.Left = Int32.Parse(position[0]);
				obj.Top = Int32.Parse(position[1]);
				obj.Right = Int32.Parse(position[2]);
				obj.Bottom = Int32.Parse(position[3]);
				section.ReportObjects.Add(obj);
			}
		}
	}

	public class Sections : KeyedCollection<string, Section>
	{
		protected override string GetKeyForItem(Section item)
		{
			return item.Name;
		}
	}

	public class Section
	{
		public readonly string Name;
		public readonly ReportObjects ReportObjects = new ReportObjects();

		public Section(string name)
		{
			Name = name;
		}
	}

	/// <summary>
	/// Looked up by name; a name that is not in the section throws.
	/// </summary>
	public class ReportObjects : KeyedCollection<string, ReportObject>
	{
		protected override string GetKeyForItem(ReportObject item)
		{
			return item.Name;
		}
	}

	public class ObjectFormat
	{
		public bool EnableSuppress;
	}

	public abstract class ReportObject
	{
		public string Name;
		public readonly ObjectFormat ObjectFormat = new ObjectFormat();
		internal int Left, Top, Right, Bottom;

		internal abstract void Draw(Graphics graphics, Font font, float left, float top, float right, float bottom);
	}

	public class TextObject : ReportObject
	{
		public string Text;

		public TextObject(string text)
		{
			Text = text;
		}

		internal override void Draw(Graphics graphics, Font font, float left, float top, float right, float bottom)
		{
			graphics.DrawString(Text, font, Brushes.Black, left, top);
		}
	}

	public class BoxObject : ReportObject
	{
		internal override void Draw(Graphics graphics, Font font, float left, float top, float right, float bottom)
		{
			graphics.DrawRectangle(Pens.Black, left, top, right - left, bottom - top);
		}
	}

	public class LineObject : ReportObject
	{
		internal override void Draw(Graphics graphics, Font font, float left, float top, float right, float bottom)
		{
			graphics.DrawLine(Pens.Black, left, top, right, bottom);
		}
	}

	public class PrintOptions
	{
		public string PrinterName;
		private PageMargins pageMargins;

		public PageMargins PageMargins
		{
			get { return pageMargins; }
		}

		public void ApplyPageMargins(PageMargins margins)
		{
			pageMargins = margins;
		}
	}
}
