using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Plotting;

/// <summary>
/// A label placement with data equality and a text description.
/// </summary>
public interface ILabelPlacement : IDataEquatable<ILabelPlacement>
{
    string Description { get; }
}
