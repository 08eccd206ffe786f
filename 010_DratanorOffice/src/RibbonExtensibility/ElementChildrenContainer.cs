using System;
using System.Collections;
using System.Collections.Generic;

using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility
{
	/// <summary>
	/// Represents an xml ribbon element that (besides attributes) also holds a collection of children.
	/// </summary>
	/// <typeparam name="TChild">The type of the children the container can hold</typeparam>
	public class ElementChildrenContainer<TChild> : RibbonElement, IChildContainer<TChild>
		where TChild : class, IChild
	{
		#region Private Fields

		/// <summary>
		/// Children keep their insertion order, which is the order they are rendered in.
		/// </summary>
		private List<TChild> _children;

		#endregion

		#region Constructor

		/// <summary>
		/// The children sequence is read once and copied, so later changes to the caller's
		/// collection do not reach this container.
		/// </summary>
		public ElementChildrenContainer(
			string tag, 
			IEnumerable<RibbonAttribute> attributes, 
			IEnumerable<TChild> children)
			: base(tag, attributes)
		{
			// A null sequence is rejected, but an empty one is accepted and gives a container with
			// no children.
			if (children == null)
			{
				throw new ArgumentNullException("children");
			}

			this._children = new List<TChild>();
			this._children.AddRange(children);
		}

		#endregion

		public int Count { get { return this._children.Count; } }

		/// <summary>
		/// Null children are refused so that enumeration and rendering never meet a null entry.
		/// </summary>
		private void AddChild(TChild child)
		{
			if (child == null)
			{
				throw new ArgumentNullException("child");
			}

			this._children.Add(child);
		}

		#region IEnumerable

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region IChildContainer

		/// <summary>
		/// Adds the specified child to the container
		/// </summary>
		/// <param name="child">The child to add</param>
		public void Add(TChild child)
		{
			this.AddChild(child);
		}

		/// <summary>
		/// Returns a Enumerator that enumerates all the children of this container
		/// </summary>
		/// <returns></returns>
		public IEnumerator<TChild> GetEnumerator()
		{
			return this._children.GetEnumerator();
		}

		/// <summary>
		/// Removes the specified child from this container
		/// </summary>
		/// <param name="child">The child to remove</param>
		/// <returns>true if the child was successfully removed, otherwise false</returns>
		public bool RemoveChild(TChild child)
		{
			if (child == null)
			{
				throw new ArgumentNullException("child");
			}

			// Only the first matching entry is removed, so a child added twice stays once.
			return this._children.Remove(child);
		}

		#endregion
	}
}
