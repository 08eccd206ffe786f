namespace Dratanor.Oak.Core.Positioning;

/// <summary>
/// Carries out one kind of UI operation; the UI handler finds it by the operation's type.
/// </summary>
public interface IUIOperationHandler
{
    void Handle(IUIOperation uiOperation);
}

/// <summary>
/// A handler of operations of type T; called with any other operation it throws
/// InvalidCastException.
/// </summary>
public interface IUIOperationHandler<in T> : IUIOperationHandler
    where T : IUIOperation
{
    void Handle(T operation);

    void IUIOperationHandler.Handle(IUIOperation uiOperation) => Handle((T)uiOperation);
}
