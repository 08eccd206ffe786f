/*
 * Base for document runs: subclasses supply Text and call OnTextChange, which raises TextChanged
 * with this run as sender and empty arguments.
 */
using System;
using Dratanor.Events;

namespace Dratanor.Oak.Core.DocumentModel;

public abstract class FlowRun
{
    #region Fields

    private EventSource<FlowRun, EventArgs> _textChanged;

    #endregion

    public abstract string Text { get; }

    public IEvent<FlowRun, EventArgs> TextChanged => _textChanged.Get();

    protected void OnTextChange()
    {
        _textChanged.Raise(this,EventArgs.Empty);
    }
}
