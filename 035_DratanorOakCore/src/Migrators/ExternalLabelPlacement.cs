/*
 * Obsolete label placement enum; uses compile with only a warning because the error flag is false.
 */
namespace Dratanor.Oak.Core.Migrators;

using System;

[Obsolete("This interface is only kept to support backwards compatibility (migrations).", false)]
public enum ExternalLabelPlacement
{
    None,
    Outside
}
