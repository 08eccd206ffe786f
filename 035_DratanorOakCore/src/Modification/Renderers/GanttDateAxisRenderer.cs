/*
 * Renders a date axis as an empty control whose height is a base of 2.0 plus one row height for
 * each shown granularity level, years through days. For each level it finds the first descendant
 * node annotated with that granularity, then that node's first text-flow descendant, and resolves
 * the font size there. Levels without such nodes add nothing.
 */
using System.Linq;
using Dratanor.Elements;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Renderers
{
	public sealed class GanttDateAxisRenderer : IModifierSyntaxNodeRenderer<DateAxisAnnotation>
	{
		private double GetFontSize(DateAxisLabelGranularity granularity, ISyntaxNodePath path, ISyntaxPropertyResolver properties)
		{
			var multiplier = 1.15;
			// Only the first node with this granularity is used; if there is none, the level
			// contributes zero height.
			var gp = path.GetDescendents<DateAxisLabelGranularityAnnotation>().Where(x => x.Annotation.Granularity == granularity).FirstOrDefault();
			if(gp == null)
				return 0;

			var tp = gp.GetDescendents<TextFlowSyntaxAnnotation>().FirstOrDefault();
			// A granularity node with no text-flow descendant also contributes zero height.
			if(tp == null)
				return 0;

			var fontSize = properties.ResolveValue<double, FontSizeProperty>(tp);
			// Row height is font size × 1.15 + 2; e.g. size 12 gives 15.8, and three shown levels
			// of size 12 give 2 + 3 × 15.8 = 49.4.
			return fontSize * multiplier + 2;
		}

		public Element Render(ISyntaxNodePath path, DateAxisAnnotation annotation, IModifierSyntaxNodeChildRenderer childRenderer, ISyntaxPropertyResolver properties)
		{
			var granularity = annotation.DateAxisConfiguration.Levels;
			// This base is added once however many levels are shown, so with none shown the height
			// is 2.0.
			var height = 2.0;
			if(granularity.Years.Show)
			{
				height += GetFontSize(DateAxisLabelGranularity.Years, path, properties);
			}
			if (granularity.Quarters.Show)
			{
				height += GetFontSize(DateAxisLabelGranularity.Quarters, path, properties);
			}
			if (granularity.Months.Show)
			{
				height += GetFontSize(DateAxisLabelGranularity.Months, path, properties);
			}
			if (granularity.Weeks.Show)
			{
				height += GetFontSize(DateAxisLabelGranularity.Weeks, path, properties);
			}
			if (granularity.Days.Show)
			{
				height += GetFontSize(DateAxisLabelGranularity.Days, path, properties);
			}

			return Control.Create().WithHeight(height);
		}
	}
}
