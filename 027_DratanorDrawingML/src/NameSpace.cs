namespace Dratanor.DrawingML
{
	/// <summary>Namespaces for the DrawingML drawing.</summary>
	public static class NameSpace
	{
		/// <summary>DrawingML drawing namespace.</summary>
		public const string DRAWING = "http://schemas.openxmlformats.org/drawingml/2006/main";
	}
}
