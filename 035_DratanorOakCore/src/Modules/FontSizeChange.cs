/*
 * Direction of a font size step: Increase or Decrease.
 */
namespace Dratanor.Oak.Core.Modules;

public enum FontSizeChange
{
	Increase,
	Decrease
}
