/*
 * Empty design-time class used as PageObjectDataViewerDVM3's data content.
 */
namespace Dratanor.Oak.UI.Design
{
  internal sealed class StaticDataServiceTrackerDVM
  {
  }
}
