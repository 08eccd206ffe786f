using Microsoft.Office.Core;
using System;
using System.Collections.Generic;

namespace Dratanor.PowerPoint
{
    /// <summary>
    /// Set of shapes treated as one unit. Dispose it when finished, since owners are told when a
    /// range is disposed.
    /// </summary>
    public interface IShapeRange : IEnumerable<IShape>, IDisposable
    {
        int Count { get; }
        IFillFormat Fill { get; }
        IShape this[int oIndex] { get; }

        void Copy();
        void Cut();
        void Delete();
        /// <summary>
        /// Creates a duplicate of shapes in a shape range.
        /// </summary>
        IShapeRange Duplicate();
        /// <summary>
        /// Groups the shapes in the range and returns the new group shape.
        /// </summary>
        IShape Group();
        void Select();
        void ZOrder(MsoZOrderCmd cmd);
    }
}
