/*
 * Single-method contract for making an object's current settings the default.
 */
namespace Dratanor.PowerPoint.Augmentation
{
    public interface IDefaultProperties
    {
        void SetAsDefault();
    }
}
