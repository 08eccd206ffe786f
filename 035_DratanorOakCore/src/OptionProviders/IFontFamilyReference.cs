namespace Dratanor.Oak.Core.OptionProviders;

using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;

public interface IFontFamilyReference
{
    /// <summary>
    /// Display name Localized string used in Toolbars and Editor Bars.
    /// </summary>    
    string DisplayName { get; }

    /// <summary>
    /// Key of the font family to use when font selection commands are issued.
    /// </summary>
    FontFamilyKey Key { get; }
}
