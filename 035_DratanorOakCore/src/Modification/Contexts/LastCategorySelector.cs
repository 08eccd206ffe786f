/*
 * Accepts a node that sits inside a plot category whose category index equals the number of
 * siblings that category's path reports.
 */
using System;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using SyntaxAnnotation = Dratanor.Oak.Core.SyntaxStructure.Annotations.SyntaxAnnotation;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class LastCategorySelector : ISyntaxNodeSelector
    {
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // Both lookups walk up to the closest plot category; if either one is missing, the
            // node is not selected.
            var annotation = path.GetClosestAnnotationOfType<PlotCategoryAnnotation>();
            var categoryPath = path.GetClosest<PlotCategoryAnnotation>();
            if (!annotation.HasValue || !categoryPath.HasValue)
            {
                return false;
            }

            var siblingCategories = categoryPath.Value.GetSiblings();
            // Worked case: a category with three siblings is accepted only when its CategoryIndex
            // is 3; Count enumerates the siblings on each call.
            return annotation.Value.CategoryIndex == siblingCategories.Count();
        }
    }
}
