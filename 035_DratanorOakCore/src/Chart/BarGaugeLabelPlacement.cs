/*
 * Defines six stateless label-placement strategies for a bar gauge, each a singleton reached
 * through its static Instance. A caller passes an ISyntaxPackage, the producing owner and a node
 * selector to Apply and gets a package back. The None variant returns its input untouched. The
 * other five each append a text-flow annotation node, bound to the owner and using the shared
 * InheritDataPointer, at the position the selector picks. Those five build the same node, so to
 * other code they differ only by type, which drives their equality, hashing and per-class
 * serializer.
 */
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Chart
{
    /// <summary>
    /// Placement that adds no label; the result of Apply is reference-equal to its input.
    /// </summary>
    public class BarGaugeLabelPlacementNone: IBarGaugeLabelPlacement
    {
        /// <summary>
        /// The only object this code creates, since the constructor is private; it is assigned in
        /// the static constructor.
        /// </summary>
        public static readonly BarGaugeLabelPlacementNone Instance;
    
        /// <summary>
        /// An explicit static constructor stops the type from being marked beforefieldinit, so
        /// Instance is set when the class is first touched.
        /// </summary>
        static BarGaugeLabelPlacementNone()
        {
            Instance = new BarGaugeLabelPlacementNone();
        }
    
        private BarGaugeLabelPlacementNone()
        {
        }
    
        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector nodeSelector)
        {
            // Owner and nodeSelector are ignored, so a null owner or an empty selection makes no
            // difference here.
            return package;
        }

        public bool Equals(IBarGaugeLabelPlacement? other)
        {
            // The reference check is a fast path; for the singleton, the type test below gives the
            // same answer.
            if (ReferenceEquals(other, this)) return true;
            if (other is null) return false;
            // Equality is by type, not reference, so any object of this class equals Instance and
            // no object of another placement type ever does.
            return other is BarGaugeLabelPlacementNone;
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(obj, this)) return true;
            if (obj is null) return false;
            // Objects that are not placements are unequal; placements go through the typed
            // overload, so both overloads agree.
            if (!(obj is IBarGaugeLabelPlacement typedValue)) return false;
            return Equals(typedValue);
        }

        public override int GetHashCode()
        {
            // Fixed per-class value: all objects of one class are equal and so must share a hash,
            // and each placement class uses a different constant.
            return -16131321;
        }
    
        /// <summary>
        /// The class has no state, so Configure registers no members for the composite serializer.
        /// </summary>
        public sealed class Serializer: Dratanor.Serialization.Composites.CompositeSerializer<BarGaugeLabelPlacementNone>
        {
            protected override void Configure()
            {
            }
        }
    }
    
    /// <summary>
    /// Appends a text-flow label node; its only difference from the other appending placements is
    /// its type.
    /// </summary>
    public class BarGaugeLabelPlacementLeftAligned: IBarGaugeLabelPlacement
    {
        public static readonly BarGaugeLabelPlacementLeftAligned Instance;
    
        static BarGaugeLabelPlacementLeftAligned()
        {
            Instance = new BarGaugeLabelPlacementLeftAligned();
        }
    
        private BarGaugeLabelPlacementLeftAligned()
        {
        }
    
        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector nodeSelector)
        {
            // Builds a fresh SyntaxNode on every call, whose TextFlowSyntaxAnnotation ties the
            // label to owner, then appends it at the selector's position; the returned package is
            // whatever InjectNode yields.
            return package.InjectNode(
                new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance)),
                nodeSelector,
                InjectionMode.Append);
        }

        public bool Equals(IBarGaugeLabelPlacement? other)
        {
            if (ReferenceEquals(other, this)) return true;
            if (other is null) return false;
            // A type test, so equality holds only against another
            // BarGaugeLabelPlacementLeftAligned.
            return other is BarGaugeLabelPlacementLeftAligned;
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(obj, this)) return true;
            if (obj is null) return false;
            if (!(obj is IBarGaugeLabelPlacement typedValue)) return false;
            return Equals(typedValue);
        }

        public override int GetHashCode()
        {
            // Differs from the other placement constants, so objects of different types that
            // compare unequal also hash apart.
            return -7563231;
        }
    
        public sealed class Serializer: Dratanor.Serialization.Composites.CompositeSerializer<BarGaugeLabelPlacementLeftAligned>
        {
            /// <summary>
            /// No members to register, because the singleton carries no data.
            /// </summary>
            protected override void Configure()
            {
            }
        }
    }

    /// <summary>
    /// Apply injects the same node as LeftAligned; only the type separates the two for equality and
    /// hashing.
    /// </summary>
    public class BarGaugeLabelPlacementRightAligned: IBarGaugeLabelPlacement
    {
        public static readonly BarGaugeLabelPlacementRightAligned Instance;
    
        static BarGaugeLabelPlacementRightAligned()
        {
            Instance = new BarGaugeLabelPlacementRightAligned();
        }
    
        private BarGaugeLabelPlacementRightAligned()
        {
        }
    
        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector nodeSelector)
        {
            // The node is appended, not inserted before the selection, using InjectionMode.Append.
            return package.InjectNode(
                new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance)),
                nodeSelector,
                InjectionMode.Append);
        }

        public bool Equals(IBarGaugeLabelPlacement? other)
        {
            if (ReferenceEquals(other, this)) return true;
            if (other is null) return false;
            // Compares by concrete type, so RightAligned never equals RightFollow even though
            // Apply behaves the same.
            return other is BarGaugeLabelPlacementRightAligned;
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(obj, this)) return true;
            if (obj is null) return false;
            if (!(obj is IBarGaugeLabelPlacement typedValue)) return false;
            return Equals(typedValue);
        }

        public override int GetHashCode()
        {
            // Constant hash matching the type-based equality above.
            return -7892843;
        }
    
        public sealed class Serializer: Dratanor.Serialization.Composites.CompositeSerializer<BarGaugeLabelPlacementRightAligned>
        {
            protected override void Configure()
            {
            }
        }
    }
    
    /// <summary>
    /// Another appending placement whose identity comes from its type alone.
    /// </summary>
    public class BarGaugeLabelPlacementRightFollow: IBarGaugeLabelPlacement
    {
        public static readonly BarGaugeLabelPlacementRightFollow Instance;
    
        static BarGaugeLabelPlacementRightFollow()
        {
            Instance = new BarGaugeLabelPlacementRightFollow();
        }
    
        private BarGaugeLabelPlacementRightFollow()
        {
        }
    
        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector nodeSelector)
        {
            // The same annotation and injection mode as the other appending placements.
            return package.InjectNode(
                new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance)),
                nodeSelector,
                InjectionMode.Append);
        }

        public bool Equals(IBarGaugeLabelPlacement? other)
        {
            if (ReferenceEquals(other, this)) return true;
            if (other is null) return false;
            // Only objects of this exact class compare equal.
            return other is BarGaugeLabelPlacementRightFollow;
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(obj, this)) return true;
            if (obj is null) return false;
            if (!(obj is IBarGaugeLabelPlacement typedValue)) return false;
            return Equals(typedValue);
        }

        public override int GetHashCode()
        {
            // Per-class constant, distinct from the five other placements.
            return -91321156;
        }
    
        public sealed class Serializer: Dratanor.Serialization.Composites.CompositeSerializer<BarGaugeLabelPlacementRightFollow>
        {
            protected override void Configure()
            {
            }
        }
    }
    
    /// <summary>
    /// Appending placement with behavior identical to the others of its kind; equality sets it
    /// apart.
    /// </summary>
    public class BarGaugeLabelPlacementLeftFollow: IBarGaugeLabelPlacement
    {
        public static readonly BarGaugeLabelPlacementLeftFollow Instance;
    
        static BarGaugeLabelPlacementLeftFollow()
        {
            Instance = new BarGaugeLabelPlacementLeftFollow();
        }
    
        private BarGaugeLabelPlacementLeftFollow()
        {
        }
    
        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector nodeSelector)
        {
            // A new node instance is made per call, so repeated Apply calls never share a node
            // object.
            return package.InjectNode(
                new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance)),
                nodeSelector,
                InjectionMode.Append);
        }

        public bool Equals(IBarGaugeLabelPlacement? other)
        {
            if (ReferenceEquals(other, this)) return true;
            if (other is null) return false;
            // Type test rather than reference test, matching every other placement.
            return other is BarGaugeLabelPlacementLeftFollow;
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(obj, this)) return true;
            if (obj is null) return false;
            if (!(obj is IBarGaugeLabelPlacement typedValue)) return false;
            return Equals(typedValue);
        }

        public override int GetHashCode()
        {
            return -12313157;
        }
    
        public sealed class Serializer: Dratanor.Serialization.Composites.CompositeSerializer<BarGaugeLabelPlacementLeftFollow>
        {
            protected override void Configure()
            {
            }
        }
    }

    /// <summary>
    /// Last appending placement; like the rest, it is told apart by type only.
    /// </summary>
    public class BarGaugeLabelPlacementCenter: IBarGaugeLabelPlacement
    {
        public static readonly BarGaugeLabelPlacementCenter Instance;
    
        static BarGaugeLabelPlacementCenter()
        {
            Instance = new BarGaugeLabelPlacementCenter();
        }
    
        private BarGaugeLabelPlacementCenter()
        {
        }
    
        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector nodeSelector)
        {
            // The owner passed in becomes part of the annotation, so the label node is linked to
            // whoever produced it.
            return package.InjectNode(
                new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance)),
                nodeSelector,
                InjectionMode.Append);
        }

        public bool Equals(IBarGaugeLabelPlacement? other)
        {
            if (ReferenceEquals(other, this)) return true;
            if (other is null) return false;
            // Equal only to another BarGaugeLabelPlacementCenter.
            return other is BarGaugeLabelPlacementCenter;
        }

        public override bool Equals(object? obj)
        {
            if (ReferenceEquals(obj, this)) return true;
            if (obj is null) return false;
            if (!(obj is IBarGaugeLabelPlacement typedValue)) return false;
            return Equals(typedValue);
        }

        public override int GetHashCode()
        {
            // Distinct fixed hash for this placement type.
            return -21513513;
        }
    
        /// <summary>
        /// An empty Configure, matching the stateless singleton.
        /// </summary>
        public sealed class Serializer: Dratanor.Serialization.Composites.CompositeSerializer<BarGaugeLabelPlacementCenter>
        {
            protected override void Configure()
            {
            }
        }
    }
}
