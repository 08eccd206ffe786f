/*
 * A disposable, enumerable, z-indexed group of objects with a shared fill. It supports clipboard
 * copy and cut, duplication into a new range, grouping, selection and z-order commands.
 */
using System;
using System.Collections.Generic;
using Dratanor.Library.Commands;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IShapeRange : IEnumerable<IObject>, IDisposable
    {
        int Count { get; }
        IFillFormat Fill { get; }
        IObject this[int zIndex] { get; }
        void Copy();
        void Cut();
        IShapeRange Duplicate();
        IObject Group();
        void Select();
        void ZOrder(ZOrderCmd command);
    }
}
