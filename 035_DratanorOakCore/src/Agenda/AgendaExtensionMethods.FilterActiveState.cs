/*
 * Flag set for filtering by active state: Active is 1 and Inactive is 2, so the two combine to 3,
 * and None is 0.
 */
namespace Dratanor.Oak.Core.Agenda
{
    using System;

    [Flags]
    public enum AgendaFilterActiveState
    {
        None,
        Active,
        Inactive
    }
}
