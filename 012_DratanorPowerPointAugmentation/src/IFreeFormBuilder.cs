/*
 * Adds freeform nodes by coordinate and converts the result to a shape; the builder is disposable.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IFreeFormBuilder : IDisposable
    {
        void AddNode(float x, float y);
        IShape ConvertToShape();
    }
}
