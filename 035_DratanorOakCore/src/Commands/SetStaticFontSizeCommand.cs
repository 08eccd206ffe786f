using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Command that requests setting a custom static font size on a <see cref="TableObject"/>.
    /// </summary>
    /// <param name="tableObjectKey">The key of the table object to modify.</param>
    /// <param name="target">The target styling scope (entire table, wall, etc.).</param>
    /// <param name="fontSize">The font size in points to apply.</param>
    public sealed class SetStaticFontSizeCommand(PageObjectKey tableObjectKey, IStaticCustomizationTarget target, double fontSize)
    {
        /// <summary>The font size in points.</summary>
        public double FontSize { get; } = fontSize;
        /// <summary>The key of the table object to modify.</summary>
        public PageObjectKey TableObjectKey { get; } = tableObjectKey;
        /// <summary>The target styling scope.</summary>
        public IStaticCustomizationTarget Target { get; } = target ?? throw new ArgumentNullException(nameof(target));
    }
}
