/*
 * Empty design-time class used as PageObjectDataViewerDVM2's data content.
 */
namespace Dratanor.Oak.UI.Design
{
  internal sealed class EmptyDataServiceTrackerDVM
  {
  }
}
