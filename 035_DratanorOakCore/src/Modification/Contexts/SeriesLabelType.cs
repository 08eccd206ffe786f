/*
 * Lists the kinds of series label: default, external, full and scatter point.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts;

public enum SeriesLabelType
{
    Default,

    External,

    Full,

    ScatterPoint
}
