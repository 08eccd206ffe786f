/*
 * Drives label editing and reports property changes through INotifyPropertyChanged. StartEdit
 * takes an operation, and CancelEdit or CommitEdit end the edit, with CommitEdit told how to
 * commit through an EditActionResult. Separate events report an active-edit change, the start of
 * an edit and its stop.
 */
using System;
using System.ComponentModel;
using Dratanor.Data.Infrastructure;
using Dratanor.Events;
using Dratanor.Oak.Core.Labeling;
using Dratanor.Oak.UI.Enums;
using Dratanor.Oak.UI.EventArguments;

namespace Dratanor.Oak.UI.Behaviors
{
    public interface ILabelEditService : INotifyPropertyChanged
    {
        ILabelEditOperation ActiveOperation { get; }

        Text InputData { get; set; }

        bool IsEditMode { get; }

        LabelEditTextStyle TextStyle { get; }

        IEvent<ILabelEditService, EventArgs> ActiveEditChanging { get; }

        IEvent<ILabelEditService, StartLabelEditEventArgs> EditStarted { get; }

        IEvent<ILabelEditService, StopLabelEditEventArgs> EditStopped { get; }

        void CancelEdit();

        void CommitEdit(EditActionResult commitMode);

        void StartEdit(ILabelEditOperation operation);
    }
}
