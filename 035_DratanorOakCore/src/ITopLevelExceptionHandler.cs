/*
 * Single entry point for handing an exception to a top-level handler.
 */
namespace Dratanor.Oak.Core
{
    using System;

    public interface ITopLevelExceptionHandler
    {
        void HandleException(Exception exception);
    }
}
