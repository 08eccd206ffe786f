using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Holds custom complex-text data in lazy form and serves as the return type when parsing custom data.
/// </summary>
/// <param name="MetaObject">The <see cref="MetaObject"/> to be converted.</param>
public sealed record DelayedCustomComplexTextData(IMetaObject MetaObject) : ICustomData;
