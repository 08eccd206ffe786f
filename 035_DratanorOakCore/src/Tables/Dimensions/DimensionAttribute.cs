/*
 * Attribute for classes only, not inherited, whose guid and display name go unchanged to the
 * BlueprintAttribute base constructor.
 */
namespace Dratanor.Oak.Core.Tables.Dimensions
{
   using System;
   using Dratanor.Dynamic;
   using Dratanor.Dynamic.Activation;
   using Dratanor.Serialization;

   [AttributeUsage(AttributeTargets.Class, Inherited = false)]
   public sealed class DimensionAttribute : BlueprintAttribute
   {
      public DimensionAttribute(string guid, string displayName)
         : base(guid, displayName)
      {
      }
   }

}
