/*
 * Declares a slide: its background fill and style, its layout, change events for both, identity
 * and position, shapes and tags. It can be deleted, duplicated, exported, moved, pasted into and
 * selected, and its layout or shapes can be resynchronized.
 */
using System;
using Dratanor.Events;
using Dratanor.Events.Arguments;
using Dratanor.Office;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface ISlide
    {
        Dratanor.Office.Augmentation.IFillBrush Background { get; }
        /// <summary>
        /// This event carries an IFillBrush as its data, while CustomLayoutChanged carries none.
        /// </summary>
        IEvent<ISlide, DataEventArgs<Dratanor.Office.Augmentation.IFillBrush>> BackgroundChanged { get; }
        BackgroundStyleIndex BackgroundStyle { get; }

        ICustomLayout CustomLayout { get; }
        IEvent<ISlide, EventArgs> CustomLayoutChanged { get; }

        int Id { get; }
        int Index { get; }
        string Name { get; }
        IObjectCollection Shapes { get; }
        ITags Tags { get; }

        void Delete();
        ISlideRange Duplicate();
        void Export(string fileName, string filterName);
        void MoveTo(int toPos);
        void Paste();
        void Select();
        bool SynchronizeCustomLayout();
        void SynchronizeShapes();
    }
}
