/*
 * A disposable, enumerable set of slides that can be moved together to one position.
 */
using System;
using System.Collections.Generic;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlideRange : IEnumerable<ISlide>, IDisposable
    {
        void MoveTo(int toPos);
    }
}
