/*
 * Contract for reading and writing a text range's paragraph settings: alignment, indents, spacing
 * and rule flags. The bullet and tab stop objects are exposed through read-only properties.
 */
using Dratanor.Office.Augmentation;
using System;

namespace Dratanor.Office
{
    /// <summary>
    /// The paragraph settings of a text range. Sizes are in points.
    /// </summary>
    public interface IParagraphFormat : IDisposable
    {
        ParagraphAlignment Alignment { get; set; }

        BaselineAlignment BaselineAlignment { get; set; }

        IBulletFormat Bullet { get; }

        float FirstLineIndent { get; set; }

        /// <summary>
        /// IndentLevel is a whole-number level, unlike the point-valued indents around it.
        /// </summary>
        int IndentLevel { get; set; }

        float LeftIndent { get; set; }

        bool LineRuleAfter { get; set; }

        bool LineRuleBefore { get; set; }

        bool LineRuleWithin { get; set; }

        float SpaceAfter { get; set; }

        float SpaceBefore { get; set; }

        float SpaceWithin { get; set; }

        ITabStopCollection TabStops { get; }
    }
}
