/*
 * Byte-backed choice between fill and outline drawing, with Fill as the zero default.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers;

using System.ComponentModel;

public enum FillMode : byte
{
	[Description("Fill")]
	Fill,

	[Description("Outline")]
	Outline
}
