/*
 * Label selection identified only by a total label type, so two instances with the same type are
 * equal.
 */
namespace Dratanor.Oak.Core.SelectionSystem
{
   using System;
   using Dratanor.Oak.Core.SyntaxStructure.Annotations;

   public class TotalLabelTypeSelection : ILabelSelection, IEquatable<TotalLabelTypeSelection>
   {
      public TotalLabelTypeSelection(TotalLabelType type)
      {
         Type = type;
      }

      public TotalLabelType Type { get; }

      public bool Equals(TotalLabelTypeSelection other)
      {
         if (ReferenceEquals(this, other)) return true;
         if (other is null) return false;

         return Type == other.Type;
      }

      public override bool Equals(object obj)
      {
         return obj is TotalLabelTypeSelection other && Equals(other);
      }

      public override int GetHashCode()
      {
         // The hash depends only on Type, matching Equals, so equal selections land in the same
         // hash bucket.
         return 2049151605 + Type.GetHashCode();
      }
   }

}
