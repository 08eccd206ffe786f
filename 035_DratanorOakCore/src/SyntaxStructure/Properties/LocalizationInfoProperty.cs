/*
 * Syntax property key for LocalizationInfo values; the private constructor stops other
 * instantiation.
 */
using Dratanor.Data.Localization;

namespace Dratanor.Oak.Core.SyntaxStructure.Properties;

public sealed class LocalizationInfoProperty : ISyntaxProperty<LocalizationInfo>
{
    LocalizationInfoProperty() { }
}
