using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dratanor.Office.Extensibility.Interfaces;
using Dratanor.Office.Extensibility.Renderers;

namespace Dratanor.Office.Extensibility
{
	/// <summary>
	/// Turns a sequence of ribbon elements into markup text by walking each element tree depth
	/// first.
	/// </summary>
	public class RibbonRenderer
	{
		public RibbonRenderer()
		{
		}

		/// <summary>
		/// Renders the start tag, then recurses into any children in order, and renders the end tag
		/// only after all of them.
		/// </summary>
		private void RenderSubTree(StringBuilder builder, IRibbonElement element)
		{
			var renderer = new ElementRenderer(element);

			renderer.RenderTagStart(builder);

			var container = element as IChildContainer<IChild>;
			// An element that is not a container, or a container with no children, gets its start
			// tag only and no end tag.
			if (container == null || container.Count <= 0)
			{
				return;
			}

			foreach (var child in container)
			{
				this.RenderSubTree(builder, child);
			}

			renderer.RenderTagEnd(builder);
		}

		/// <summary>
		/// Renders the given ribbon elements into an xml child which then can be used as content for ribbon overrides
		/// </summary>
		/// <param name="elements">The elements to render</param>
		/// <returns>The xml child which was produced</returns>
		public string Render(IEnumerable<IRibbonElement> elements)
		{
			// Top-level elements are rendered one after another with nothing between them.
			StringBuilder builder = new StringBuilder();

			foreach (var element in elements)
			{
				this.RenderSubTree(builder, element);
			}

			string result = builder.ToString();

			return result;
		}
	}
}
