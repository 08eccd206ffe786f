namespace Dratanor.Oak.UI.Behaviors
{
    /// <summary>
    /// What a label edit starts from, so cancelling can put it back.
    /// </summary>
    public interface ILabelEditOperationInitialState
    {
    }
}
