/*
 * Declares the underline toggle command, which carries only the target page object's key.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

public sealed record ToggleUnderlineCommand(PageObjectKey PageObjectKey);
