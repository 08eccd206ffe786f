using System;

namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// Encapsulates a custom Boolean value and serves as the return type when parsing custom data.
/// </summary>
/// <param name="Value">An object providing the Boolean value.</param>
public sealed record CustomBooleanData(Boolean Value) : ICustomData
{
    /// <summary>
    /// Create returns this shared instance for true, so parsed values reuse it instead of
    /// allocating a new one.
    /// </summary>
    public static readonly CustomBooleanData True = new CustomBooleanData(true);
    
    /// <summary>
    /// Record equality compares Value, so directly constructed instances still equal these shared
    /// ones.
    /// </summary>
    public static readonly CustomBooleanData False = new CustomBooleanData(false);
    
    /// <summary>
    /// Returns the <see cref="CustomBooleanData"/> that contains the specified Boolean value.
    /// </summary>
    public static CustomBooleanData Create(Boolean state) => state ? True : False;
}
