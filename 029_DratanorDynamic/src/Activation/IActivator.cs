/*
 * Contract for one blueprint: the type it builds, its metadata, and how new instances are created.
 */
using System;
namespace Dratanor.Dynamic.Activation
{
    public interface IActivator<TActivatee> where TActivatee : class
    {
        Type ActivateeType { get; }
        IBlueprintMetaData MetaData { get; }
        TActivatee CreateInstance();
    }
}
