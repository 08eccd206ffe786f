/*
 * Collects freeform nodes through AddNode and turns them into an IShape with ConvertToShape;
 * because it is IDisposable, it can be held in a using block.
 */
using System;

namespace Dratanor.PowerPoint
{
    public interface IFreeFormBuilder : IDisposable
    {
        void AddNode(float x, float y);
        IShape ConvertToShape();
    }
}
