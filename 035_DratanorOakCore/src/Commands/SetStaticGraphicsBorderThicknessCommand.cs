using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Command that requests setting a custom static border thickness on a <see cref="TableObject"/>.
    /// </summary>
    /// <param name="TableObjectKey">The key of the table object to modify.</param>
    /// <param name="Target">The target styling scope.</param>
    /// <param name="Thickness">The border thickness in points.</param>
    public sealed record SetStaticGraphicsBorderThicknessCommand(PageObjectKey TableObjectKey, IStaticCustomizationTarget Target, double Thickness)
    {
    }
}
