/*
 * Named, equatable number format preset with its pattern and value; Preview formats a sample
 * double as text.
 */
namespace Dratanor.Oak.Core.NumberFormatting;

using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;

public interface INumberFormatPreset : IEquatable<INumberFormatPreset>
{
    string Name { get; }
    INumberFormatValue NumberFormatValue { get; }
    string Pattern { get; }
    string Preview(double value);
}
