/*
 * Exposes the editable property definitions of a blueprint or an instance.
 */
using System.Collections.Generic;
using Dratanor.Dynamic.Activation;

namespace Dratanor.Dynamic
{
    public interface IPropertyProvider
    {
        IList<EditableProperty> Properties { get; }
    }
}
