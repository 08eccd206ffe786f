/*
 * Tests whether a set of objects can be dropped, and drops them.
 */
using System.Collections.Generic;

namespace Dratanor.UI.WpfControls.Interfaces {
  public interface IDropHandler {
    bool CanDrop(IEnumerable<object> objects);
    void Drop(IEnumerable<object> objects);
  }
}
