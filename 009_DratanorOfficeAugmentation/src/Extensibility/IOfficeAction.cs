/*
 * Command contracts with a checkable and observable run condition, plain and attempted execution,
 * and a factory that builds a command from any argument.
 */
using System;

namespace Dratanor.Office.Augmentation.Extensibility
{
    public interface IOfficeAction
    {
        bool CanExecute();

        IObservable<bool> CanExecuteChanged();

        void Execute();

        bool TryExecute();
    }

    public interface IOfficeActionFactory
    {
        IOfficeAction Create<T>(T arg);
    }
}
