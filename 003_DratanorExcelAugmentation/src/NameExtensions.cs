/*
 * Copies a name's Name and Scope into a new NamedRangeDefinition, reading each property once.
 */
namespace Dratanor.Excel.Augmentation {
  public static class NameExtensions {
    public static NamedRangeDefinition ToNamedRangeDefinition(this IName name) {
      var localName = name.Name;
      var localScope = name.Scope;
      var result = new NamedRangeDefinition(localName, localScope);
      return result;
    }
  }
}
