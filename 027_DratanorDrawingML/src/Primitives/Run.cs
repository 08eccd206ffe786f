/*
 * Reads an r element, which must have exactly one rPr child and exactly one t child. The rPr child
 * becomes a RunProperties that holds no parsed values. The t child becomes a Text carrying the
 * element's string value.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the run tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.run.aspx for relevant documentation.</remarks>
	public sealed class Run
	{
		private static readonly XName s_name = XName.Get("r", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_runProperties = XName.Get("rPr", "http://schemas.openxmlformats.org/drawingml/2006/main");
		private static readonly XName s_text = XName.Get("t", "http://schemas.openxmlformats.org/drawingml/2006/main");

		public static Run Read(XElement run)
		{
			if (run.Name != s_name)
			{
				throw new ArgumentException("Can only parse paragraph XElement types.");
			}

			// Properties are read before text, so a run missing both reports the run properties
			// error.
			var runProperties = ReadRunProperties(run);
			var text = ReadText(run);

			return new Run(runProperties, text);
		}

		public Run(RunProperties runProperties, Text text)
		{
			this.RunProperties = runProperties;
			this.Text = text;
		}

		public RunProperties RunProperties { get; }

		public Text Text { get; }

		private static RunProperties ReadRunProperties(XElement run)
		{
			var runProperties = run.Elements(s_runProperties);
			if (runProperties.Count() != 1)
			{
				throw new ArgumentException("There must be at exactly 1 run properties tag per run.");
			}
			return Primitives.RunProperties.Read(runProperties.First());
		}

		private static Text ReadText(XElement run)
		{
			var texts = run.Elements(s_text);
			// Zero or several t children both throw, so an empty run is rejected rather than given
			// blank text.
			if (texts.Count() != 1)
			{
				throw new ArgumentException("There must be at exactly 1 text tag per run.");
			}
			return Primitives.Text.Read(texts.First());
		}
	}
}
