/*
 * Lists the two kinds of total label, positive and negative.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts;

public enum TotalLabelType
{
    Positive,

    Negative
}
