using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Command that requests setting a custom static border color on a <see cref="TableObject"/>.
    /// </summary>
    /// <param name="TableObjectKey">The key of the table object to modify.</param>
    /// <param name="Target">The target styling scope.</param>
    /// <param name="Color">The color pointer to apply.</param>
    public sealed record SetStaticGraphicsBorderColorCommand(PageObjectKey TableObjectKey, IStaticCustomizationTarget Target, IColorPointer Color)
    {
    }
}
