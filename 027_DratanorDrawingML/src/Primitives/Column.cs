/*
 * Reads one tc table-cell element into an immutable Column. The Column holds optional span and
 * merge numbers and exactly one text body. Read checks the element name and reads the four
 * attributes. It then requires a single txBody child and passes it to TextBody.Read, which parses
 * the paragraphs and runs below it. Any failure throws out of Read, and no partial Column is
 * returned.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the table column tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.tablecell.aspx for relevant documentation.</remarks>
	public sealed class Column
	{
		/// <summary>
		/// These attribute names have no namespace because unprefixed XML attributes belong to
		/// none. An attribute written with a namespace prefix would not match and would read as
		/// absent.
		/// </summary>
		private static readonly XName s_gridSpan = XName.Get("gridSpan");
		private static readonly XName s_hMerge = XName.Get("hMerge");
		private static readonly XName s_name = XName.Get("tc", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_rowSpan = XName.Get("rowSpan");
		private static readonly XName s_textBody = XName.Get("txBody", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_vMerge = XName.Get("vMerge");

		public static Column Read(XElement column)
		{
			if (column.Name != s_name)
			{
				throw new ArgumentException("Can only parse column XElement types.");
			}

			// Each span and merge attribute is optional and stays null when absent, so null means
			// unset, not zero. A present attribute must parse as an int (merge attributes may also be
			// "true" or "false") or int.Parse throws FormatException or OverflowException.
			int? rowSpan = ReadRowSpan(column);
			int? gridSpan = ReadGridSpan(column);
			int? hMerge = ReadHMerge(column);
			int? vMerge = ReadVMerge(column);
			// The text body is read last, so a malformed attribute throws before any paragraph is
			// parsed.
			TextBody textBody = ReadTextBody(column);

			return new Column(rowSpan, gridSpan, hMerge, vMerge, textBody);
		}

		/// <summary>
		/// The constructor stores values as given with no checks. Read never passes a null text
		/// body, but a caller of this constructor could.
		/// </summary>
		public Column(int? rowSpan, int? gridSpan, int? hMerge, int? vMerge, TextBody textBody)
		{
			this.RowSpan = rowSpan;
			this.GridSpan = gridSpan;
			this.HMerge = hMerge;
			this.VMerge = vMerge;
			this.TextBody = textBody;
		}

		public int? GridSpan { get; }

		public int? HMerge { get; }

		public int? RowSpan { get; }

		public TextBody TextBody { get; }

		public int? VMerge { get; }

		private static int? ReadGridSpan(XElement column)
		{
			var gridSpan = column.Attribute(s_gridSpan);
			if (gridSpan == null)
			{
				return null;
			}
			return int.Parse(gridSpan.Value);
		}

		private static int? ReadHMerge(XElement column)
		{
			var hMerge = column.Attribute(s_hMerge);
			if (hMerge == null)
			{
				return null;
			}
			return ParseMerge(hMerge.Value);
		}

		/// <summary>
		/// Only the exact lowercase strings are flags: "true" gives 1 and "false" gives 0. Anything
		/// else goes to int.Parse, so "2" gives 2 and "True" throws FormatException.
		/// </summary>
		private static int ParseMerge(string value)
		{
			if (value == "true")
			{
				return 1;
			}
			if (value == "false")
			{
				return 0;
			}
			return int.Parse(value);
		}

		private static int? ReadRowSpan(XElement column)
		{
			var rowSpan = column.Attribute(s_rowSpan);
			if (rowSpan == null)
			{
				return null;
			}
			return int.Parse(rowSpan.Value);
		}

		private static TextBody ReadTextBody(XElement column)
		{
			var textBodies = column.Elements(s_textBody);
			// Both zero and two or more txBody children throw. A cell with no text body is
			// rejected rather than given an empty one.
			if (textBodies.Count() != 1)
			{
				throw new ArgumentException("There must be at exactly 1 textBody tag per column.");
			}
			return TextBody.Read(textBodies.First());
		}

		private static int? ReadVMerge(XElement column)
		{
			var vMerge = column.Attribute(s_vMerge);
			if (vMerge == null)
			{
				return null;
			}
			return ParseMerge(vMerge.Value);
		}
	}
}
