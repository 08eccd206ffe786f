/*
 * Wraps a core name collection so that each name it hands out is a new Name built with the same
 * application object. Lookups by position or by name turn the core collection's
 * ResourceNotFoundException into a null result. The scoped lookup tries the first match by name
 * and falls back to a linear scan when that match has a different scope.
 */
namespace Dratanor.Excel.Augmentation {
  internal sealed class NameCollection : INameCollection {
    private readonly IApplication _application;
    private readonly Dratanor.Excel.INameCollection _coreNameCollection;
    public NameCollection(IApplication application, Dratanor.Excel.INameCollection coreNameCollection) {
      _application = application;
      _coreNameCollection = coreNameCollection;
    }
    public int Count => _coreNameCollection.Count;
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    /// <summary>
    /// Scans linearly, wrapping each core item in turn, and returns the first whose name and scope
    /// both match, or null when none do.
    /// </summary>
    private IName Search(string searchString, Scope scope) {
      foreach (var item in _coreNameCollection) {
        IName name = new Name(_application, item);
        if (name.Name == searchString && name.Scope == scope) return name;
      }
      return null;
    }
    internal IName Add(NamedRangeDefinition namedRangeDefinition, IRangeInternal range) {
      var coreRange = range.CoreRange;
      var coreName = _coreNameCollection.Add(namedRangeDefinition.Name, coreRange);
      return new Name(_application, coreName);
    }
    public System.Collections.Generic.IEnumerator<IName> GetEnumerator() {
      foreach (var item in _coreNameCollection) yield return new Name(_application, item);
    }
    public IName Item(int index) {
      try {
        // Adds one, so index 0 asks the core collection for position 1.
        var coreName = _coreNameCollection.Item(index + 1);
        return new Name(_application, coreName);
      } catch (Dratanor.Office.Exceptions.ResourceNotFoundException) {
        return null;
      }
    }
    public IName Item(string name) {
      try {
        var coreName = _coreNameCollection.Item(name);
        return new Name(_application, coreName);
      } catch (Dratanor.Office.Exceptions.ResourceNotFoundException) {
        return null;
      }
    }
    public IName Item(string name, Scope scope) {
      Dratanor.Excel.IName coreName;
      try {
        coreName = _coreNameCollection.Item(name);
      } catch (Dratanor.Office.Exceptions.ResourceNotFoundException) {
        return null;
      }
      if (coreName is null) return null;
      var result = new Name(_application, coreName);
      if (result.Scope == scope) return result;
      // When a name is found with another scope, a worksheet-scoped query stops here; only other
      // scopes go on to the full scan.
      if (scope == Scope.Worksheet) return null;
      return Search(name, scope);
    }
  }
}
