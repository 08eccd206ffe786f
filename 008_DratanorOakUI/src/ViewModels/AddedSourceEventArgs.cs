using System;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Raised by an <see cref="IAddTemplateSourceFacade"/> once a template source is added.
    /// </summary>
    public sealed class AddedSourceEventArgs : EventArgs
    {
    }
}
