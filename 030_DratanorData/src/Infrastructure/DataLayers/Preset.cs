/*
 * Pairs one definition of any type with an immutable array of unsigned indices.
 */
using System;
using System.Collections.Immutable;

namespace Dratanor.Data.Infrastructure.DataLayers;
public sealed record Preset<T>(T Definition, ImmutableArray<UInt32> Indices);
