/*
 * Declares an empty, sealed, internal attribute in the Microsoft.CodeAnalysis namespace, visible
 * only inside this assembly.
 */
namespace Microsoft.CodeAnalysis
{
   internal sealed class EmbeddedAttribute : System.Attribute
   {

   }
}
