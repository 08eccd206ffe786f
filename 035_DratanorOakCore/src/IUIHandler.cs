/*
 * Disposable executor of typed UI operations, constrained to IUIOperation.
 */
namespace Dratanor.Oak.Core
{
    using Dratanor.Oak.Core.Positioning;
    using System;

    public interface IUIHandler : IDisposable
    {
        void Execute<T>(T uiOperation)
            where T : IUIOperation;
    }
}
