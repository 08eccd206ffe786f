/*
 * Represents a position in a syntax tree as an immutable chain running from one node back to the
 * root, where each path holds its node and an optional parent path. Child paths are made with
 * Append, so every path produced by the descent methods carries its whole ancestry. The lookup
 * methods walk upward through Parent to find the nearest node whose annotation has a requested
 * type. Two paths are equal when their current annotations are equal and their Parent values
 * compare equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class SyntaxNodePath : IEquatable<SyntaxNodePath>
	{
		public SyntaxNodePath(ISyntaxNode node, Maybe<SyntaxNodePath> parent)
		{
			// Only the node is checked here; an empty parent makes this path a root.
			Current = node ?? throw new ArgumentNullException(nameof(node));
			Parent = parent;
		}

		public SyntaxNodePath(ISyntaxNode node, SyntaxNodePath parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException(nameof(parent));
			}

			Current = node ?? throw new ArgumentNullException(nameof(node));
			Parent = new Maybe<SyntaxNodePath>(parent);
		}

		public SyntaxNodePath(ISyntaxNode root)
		{
			Current = root ?? throw new ArgumentNullException(nameof(root));
			Parent = Maybe<SyntaxNodePath>.Empty;
		}

		public ISyntaxNode Current { get; }

		public Maybe<SyntaxNodePath> Parent { get; }

		public SyntaxNodePath Append(ISyntaxNode child)
		{
			return new SyntaxNodePath(child, this);
		}

		/// <summary>
		/// Annotations are compared instead of node references, so two distinct nodes with equal
		/// annotations under equal parent paths count as the same path.
		/// </summary>
		public bool Equals(SyntaxNodePath other)
		{
			return other != null
				   && Current.Annotation.Equals(other.Current.Annotation)
				   && Parent.Equals(other.Parent);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as SyntaxNodePath);
		}

		/// <summary>
		/// The path's own node is checked before any ancestor, so it wins when it matches; if
		/// nothing matches all the way to the root, the result is empty.
		/// </summary>
		public Maybe<T> GetClosestAnnotationOfType<T>() where T : class
		{
			if (Current.Annotation is T annotation)
			{
				return annotation;
			}

			return !Parent.HasValue
				? Maybe<T>.Empty
				: Parent.Value.GetClosestAnnotationOfType<T>();
		}

		public Maybe<SyntaxNodePath> GetClosestWithAnnotationOfType<T>() where T : class
		{
			if (Current.Annotation is T)
			{
				return new Maybe<SyntaxNodePath>(this);
			}

			return !Parent.HasValue
				 ? Maybe<SyntaxNodePath>.Empty
				 : Parent.Value.GetClosestWithAnnotationOfType<T>();
		}

		/// <summary>
		/// Depth-first pre-order: a matching child is yielded before the matches beneath it, and
		/// non-matching children are still searched. For root→A(no match)→B(TAnnotation), only the
		/// path root/A/B is yielded.
		/// </summary>
		public IEnumerable<SyntaxNodePath> GetDescendents<TAnnotation>() where TAnnotation : class
		{
			foreach (var c in Current.Children)
			{
				var childPath = Append(c);
				if (c.Annotation is TAnnotation)
				{
					yield return childPath;
				}

				foreach (var descendent in childPath.GetDescendents<TAnnotation>())
				{
					yield return descendent;
				}
			}
		}

		public IEnumerable<SyntaxNodePath> GetDirectDescendents()
		{
			foreach (var c in Current.Children)
			{
				yield return Append(c);
			}
		}

		/// <summary>
		/// The filter reads the child's annotation, so a path is built only for children that
		/// match.
		/// </summary>
		public IEnumerable<SyntaxNodePath> GetDirectDescendents<TAnnotation>() where TAnnotation : class
		{
			return Current.Children
						  .Where(c => c.Annotation is TAnnotation)
						  .Select(Append);
		}

		[Obsolete("Use GetDirectDescendents")]
		public Maybe<SyntaxNodePath> GetFirstDirectDescendent<TAnnotation>(Predicate<TAnnotation> predicate) where TAnnotation : class
		{
			if (predicate == null)
			{
				throw new ArgumentNullException(nameof(predicate));
			}

			foreach (var c in Current.Children)
			{
				var annnotation = c.Annotation as TAnnotation;
				if (annnotation != null
					&& predicate(annnotation))
				{
					return Append(c);
				}
			}

			return Maybe<SyntaxNodePath>.Empty;
		}

		/// <summary>
		/// Only the current annotation is hashed. Equal paths have equal current annotations, so
		/// they always share a hash, and the parent chain is left to Equals.
		/// </summary>
		public override int GetHashCode()
		{
			const int hashMultiplyer = -1521134295;
			var hashStart = 1747959463;
			hashStart = (hashStart * hashMultiplyer) + Current.Annotation.GetHashCode();

			return hashStart;
		}

		/// <summary>
		/// The default comparer settles null on either side before it calls Equals.
		/// </summary>
		public static bool operator ==(SyntaxNodePath path1, SyntaxNodePath path2)
		{
			return EqualityComparer<SyntaxNodePath>.Default.Equals(path1, path2);
		}

		public static bool operator !=(SyntaxNodePath path1, SyntaxNodePath path2)
		{
			return !(path1 == path2);
		}
	}
}
