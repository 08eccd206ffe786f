/*
 * Declares a slide's shape collection. It raises insertion and removal events, creates lines,
 * pictures, typed shapes and freeforms, groups objects, and builds ranges by index or by object;
 * it also clears, removes and forces a resync. The internal variant maps a core PowerPoint shape
 * to its augmented object and exposes Synchronize.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.PowerPoint.Augmentation.EventArguments;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IObjectCollection : System.Collections.Generic.IEnumerable<IObject>
    {
        IEvent<IObjectCollection, ShapeEventArgs> Inserted { get; }
        IEvent<IObjectCollection, ShapeEventArgs> Removed { get; }
        ILine AddLine(float startX, float startY, float endX, float endY);
        IShape AddPicture(string fileName, float left, float top, float width, float height);
        IShape AddShape<TShapeDefinition>(TShapeDefinition definition, float left, float top, float width, float height) where TShapeDefinition : IShapeDefinition;

        /// <summary>
        /// Creates a FreeForm shape with a default node.
        /// When the IFreeFormBuilder is disposed, the shape is inserted into the Shapes collection.
        /// </summary>
        IDisposable BuildFreeForm(float x, float y);

        void Clear();
        void ForceSynchronize();
        /// <summary>
        /// Because the parameter is params, callers can pass objects inline or as an array; a call
        /// with no arguments passes an empty array.
        /// </summary>
        IObject Group(params IObject[] objects);
        IShapeRange Range(params int[] shapeIndices);
        IShapeRange Range(ImmutableArray<IObject> objects);
        void Remove(params IObject[] objects);
    }

    internal interface IObjectCollectionInternal : IObjectCollection
    {
        IObject GetAugmented(PowerPoint.IShape coreShape);
        void Synchronize();
    }
}
