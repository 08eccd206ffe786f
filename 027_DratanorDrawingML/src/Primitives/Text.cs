using System;
using System.Xml.Linq;

namespace Dratanor.DrawingML.Primitives
{
	/// <summary>Represents the text tag in a Drawing ML document.</summary>
	/// <remarks>See https://msdn.microsoft.com/en-us/library/documentformat.openxml.drawing.text.aspx for relevant documentation.</remarks>
	public sealed class Text
	{
		private static readonly XName s_name = XName.Get("t", "http://schemas.openxmlformats.org/drawingml/2006/main");

		public static Text Read(XElement text)
		{
			if (text.Name != s_name)
			{
				throw new ArgumentException("Can only parse text XElement types.");
			}

			// Value joins all descendant text nodes, so child markup inside t is flattened. An
			// empty t gives an empty string, never null.
			return new Text(text.Value);
		}

		public Text(string value)
		{
			this.Value = value;
		}

		public string Value { get; }
	}
}
