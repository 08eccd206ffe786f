/*
 * Edits table cells in place: editing starts on the selected cell, optionally with custom text,
 * and ends through CancelEdit or CommitEdit. InputCell is a Maybe, so it may hold no cell, and
 * InputData holds the editable text. It must be disposed, and it reports changes through property
 * notifications and start and stop events.
 */
using System;
using System.ComponentModel;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.UI.EventArguments;

namespace Dratanor.Oak.UI.Behaviors
{
    public interface ITableEditService : INotifyPropertyChanged, IDisposable
    {
        Maybe<TableCell> InputCell { get; }

        Text InputData { get; set; }

        bool IsEditMode { get; }

        IEvent<ITableEditService, StartEditDataEventArgs> EditStarted { get; }

        IEvent<ITableEditService, StopEditDataEventArgs> EditStopped { get; }

        void CancelEdit();

        void CommitEdit();

        void StartEditSelectedCell();

        void StartEditSelectedCell(string customText);
    }
}
