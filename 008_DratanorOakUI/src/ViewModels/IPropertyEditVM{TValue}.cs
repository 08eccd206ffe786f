namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A property editor whose value goes in and comes out as the same type.
    /// </summary>
    public interface IPropertyEditVM<TValue> : IPropertyEditVM<TValue, TValue>
    {
    }
}
