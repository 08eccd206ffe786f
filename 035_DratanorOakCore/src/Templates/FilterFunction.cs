/*
 * Bit flags choosing which template filters apply; All combines all three.
 */
using System;

namespace Dratanor.Oak.Core.Templates;

[Flags]
public enum FilterFunction
{
	Search = 1 << 0,
	Navigation = 1 << 1,
	Type = 1 << 2,
	All = Search | Navigation | Type,
}
