/*
 * Declares a command record that holds a single page object key.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

public sealed record ToggleItalicCommand(PageObjectKey PageObjectKey);
