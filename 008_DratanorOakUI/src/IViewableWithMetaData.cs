/*
 * A viewable that carries UI metadata and exposes an event for changes to it.
 */
using System;
using Dratanor.Events;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI
{
    public interface IViewableWithMetaData : IViewable
    {
        IUIMetaData MetaData { get; }

        IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged { get; }
    }
}
