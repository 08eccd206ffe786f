/*
 * Asks for the font size of one page object to be increased.
 */
using Dratanor.Oak.Core.DocumentModel;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Commands;

[PublicAPI]
public record IncreaseStaticFontSizeCommand(PageObjectKey PageObjectKey);
