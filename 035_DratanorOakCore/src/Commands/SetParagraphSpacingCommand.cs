/*
 * Immutable record that carries a paragraph spacing value for one page object and customization
 * target.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands;

public sealed record SetParagraphSpacingCommand(PageObjectKey Key, IStaticCustomizationTarget Target, double Value);
