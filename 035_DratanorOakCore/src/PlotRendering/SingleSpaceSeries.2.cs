using Dratanor.Library.Geometry;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering
{
}
