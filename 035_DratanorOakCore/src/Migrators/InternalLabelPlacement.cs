/*
 * Obsolete four-member placement enum; its false error flag lets uses compile with only a warning.
 */
namespace Dratanor.Oak.Core.Migrators;

using System;

[Obsolete("This interface is only kept to support backwards compatibility (migrations).", false)]
public enum InternalLabelPlacement
{
    None,
    Center,
    Base,
    End
}
