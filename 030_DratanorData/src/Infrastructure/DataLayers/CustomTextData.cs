using System;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Encapsulates a custom text value and serves as the return type when parsing custom data.
/// </summary>
/// <param name="Text">The string that constitutes the text.</param>
public sealed record CustomTextData(String Text) : ICustomData;
