namespace Dratanor.Oak.UI.Interfaces
{
    /// <summary>
    /// One page of a wizard that an <see cref="IWizardSource"/> builds.
    /// </summary>
    public interface IWizardPage
    {
    }
}
