/*
 * Exposes a RequestClose event that carries plain EventArgs.
 */
using Dratanor.Events;
using System;

namespace Dratanor.Oak.UI.Interfaces
{
    public interface ICloseRequester
    {
        IEvent<ICloseRequester, EventArgs> RequestClose { get; }
    }
}
