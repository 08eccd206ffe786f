/*
 * Flag set of visibility filters with separate bits Visible 1, GloballyHidden 2 and LocallyHidden
 * 4, which can be combined with OR.
 */
namespace Dratanor.Oak.Core.Agenda
{
    using System;

    [Flags]
    public enum AgendaFilterVisibilityState
    {
        None,
        Visible,
        GloballyHidden,
        LocallyHidden = 4
    }
}
