/*
 * Declares a sealed generic collection type over value points, constructed from a factory that
 * yields value point containers.
 */
using System;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class ValuePointContainerCollection<TPoint> where TPoint : IValuePoint
    {
        public ValuePointContainerCollection(Func<IValuePointContainer<TPoint>> factory)
        {
        }
    }
}
