/*
 * Declares a drawing guide with a fixed orientation, a settable position, deletion, and an
 * observable of float positions raised when it moves. The guide collection counts guides and
 * reports additions and removals as observables.
 */
using System;

namespace Dratanor.PowerPoint.Augmentation
{
    public interface IGuide
    {
        IObservable<float> Moved { get; }
        GuideOrientation Orientation { get; }
        float Position { get; set; }
        void Delete();
    }

    public interface IGuideCollection : System.Collections.Generic.IEnumerable<IGuide>
    {
        IObservable<IGuide> Added { get; }

        int Count { get; }

        IObservable<IGuide> Removed { get; }
    }
}
