/*
 * Defines an immutable command that pairs an auto flag with a page object key.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Record equality compares both Auto and PageObjectKey.
/// </summary>
public sealed record SetGanttAxisGranularityShadeAutoCommand(bool Auto,
   PageObjectKey PageObjectKey);
