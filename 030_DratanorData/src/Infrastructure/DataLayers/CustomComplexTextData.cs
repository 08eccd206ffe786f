namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Encapsulates a custom complex-text value and serves as the return type when parsing custom data.
/// </summary>
/// <param name="Text">An object providing the custom <see cref="Text"/> object.</param>
public sealed record CustomComplexTextData(Text Text) : ICustomData;
