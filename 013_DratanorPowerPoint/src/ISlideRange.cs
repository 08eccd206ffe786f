/*
 * A range of slides that can be enumerated, counted and indexed, with its parent presentation and
 * MoveTo. Because it is IDisposable, it fits a using block.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.PowerPoint
{
    public interface ISlideRange : IEnumerable<ISlide>, IDisposable
    {
        int Count { get; }
        IPresentation Parent { get; }
        ISlide this[int index] { get; }
        void MoveTo(int toPos);
    }
}
