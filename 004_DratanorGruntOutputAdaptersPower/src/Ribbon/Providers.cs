/*
 * Optional ribbon capabilities a blueprint can implement, each exposing one value: an icon,
 * keytip, screentip or supertip text.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
  public interface IRibbonImageProvider
  {
    Library.Meta.AbstractIcons Icon { get; }
  }

  public interface IRibbonKeytipProvider
  {
    string Keytip { get; }
  }

  public interface IRibbonScreentipProvider
  {
    string Screentip { get; }
  }
  
  public interface IRibbonSupertipProvider
  {
    string Supertip { get; }
  }
}
