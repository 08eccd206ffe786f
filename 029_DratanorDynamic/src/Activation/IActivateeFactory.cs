/*
 * Creates activatees by their concrete type rather than through a chosen activator.
 */
namespace Dratanor.Dynamic.Activation
{
    public interface IActivateeFactory<in TActivatee> where TActivatee : class
    {
        T CreateInstance<T>() where T : TActivatee;
    }
}
