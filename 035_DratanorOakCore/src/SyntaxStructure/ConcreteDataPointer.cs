/*
 * Holds a fixed Text built from a number, a string or a given Text. GetData returns that Text
 * whatever the context, and Resolve returns the same instance for any path or constraint, so every
 * node sees the same value.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ConcreteDataPointer : IDataPointer
{
    /// <summary>
    /// The number becomes a single number run with the default composite format and an empty style.
    /// </summary>
    public ConcreteDataPointer(double value)
        => Value = Text.FromInline(new NumberRun(new Number(value, CompositeNumberFormat.Default), TextStyle.Empty));

    public ConcreteDataPointer(string value)
        => Value = Text.FromString(value);

    public ConcreteDataPointer(Text value)
        => Value = value ?? throw new ArgumentNullException(nameof(value));

    public static readonly ConcreteDataPointer Empty = new ConcreteDataPointer(Text.Empty);

    public Text Value { get; }

    public Text GetData(ISyntaxAmbientContext ambientContext)
        => Value;

    public IDataPointer Resolve(ISyntaxNodePath path, DataPointerConstraint constraint)
        => this;
}
