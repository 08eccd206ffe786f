using Dratanor.Elements;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Renderers
{
	/// <summary>
	/// Temporary: functions to make migration easier
	/// </summary>
	[Obsolete("We only have this here to make migration easier")]
	public static class RendererExtensions
	{
		#region Public Methods

		/// <summary>
		/// Convert from <see cref="IModifierSyntaxNodeRenderer{TAnnotation}"/> to <see cref="ISyntaxTreeRenderer"/>.
		/// </summary>
		/// <typeparam name="TAnnotation">
		/// The type of the annotation.
		/// </typeparam>
		/// <param name="self">
		/// The self.
		/// </param>
		/// <returns>
		/// The as renderer.
		/// </returns>
		public static ISyntaxTreeRenderer AsRenderer<TAnnotation>(this IModifierSyntaxNodeRenderer<TAnnotation> self) where TAnnotation : ISyntaxNodeAnnotation
		{
			return new Wrapper<TAnnotation>(self);
		}

		#endregion Public Methods

		#region Private Classes

		/// <summary>
		/// A wrapper object for <see cref="IModifierSyntaxNodeRenderer{TAnnotation}"/> to allow
		/// conversion to <see cref="ISyntaxTreeRenderer"/>.
		/// </summary>
		/// <typeparam name="TAnnotation">
		/// The type of the annotation.
		/// </typeparam>
		private class Wrapper<TAnnotation> : ISyntaxTreeRenderer where TAnnotation : ISyntaxNodeAnnotation
		{
			#region Private Fields

			/// <summary>
			/// The inner renderer.
			/// </summary>
			private readonly IModifierSyntaxNodeRenderer<TAnnotation> _inner;

			#endregion Private Fields

			#region Public Constructors

			/// <summary>
			/// Creates an instance of <see cref="Wrapper{TAnnotation}"/>.
			/// </summary>
			/// <param name="inner">
			/// The inner renderer.
			/// </param>
			public Wrapper(IModifierSyntaxNodeRenderer<TAnnotation> inner)
			{
				_inner = inner;
			}

			#endregion Public Constructors

			#region Public Methods

			/// <summary>
			/// Render the <see cref="ISyntaxNode{TAnnotation}"/>.
			/// </summary>
			/// <param name="path">
			/// The threaded path.
			/// </param>
			/// <param name="syntaxPackageResult">
			/// The syntax package result.
			/// </param>
			/// <returns>
			/// The rendered node.
			/// </returns>
			public Element RenderNode(ISyntaxNodePath path, ISyntaxPackageResult syntaxPackageResult)
			{
				// The annotation is cast without a check, so a path whose annotation is not
				// TAnnotation throws an invalid cast exception here.
				var annotation = (TAnnotation)(object)path.Current.Annotation;
				// The wrapped renderer gets no child renderer, so child nodes are not rendered
				// through this path.
				return _inner.Render(path, annotation, ModifierSyntaxNodeChildRenderer.Empty, syntaxPackageResult);
			}

			/// <summary>
			/// Renders the <see cref="ISyntaxNode{TAnnotation}"/>.
			/// </summary>
			/// <param name="modifiablePageObjectResult">
			/// The modifiable page object result.
			/// </param>
			/// <returns>
			/// The rendered result.
			/// </returns>
			/// <exception cref="NotSupportedException">
			/// Always thrown.
			/// </exception>
			public Element RenderPageObject(Dratanor.Oak.Core.Processes.IModifiablePageObjectResult modifiablePageObjectResult)
			{
				// Page objects cannot be rendered through this wrapper; only RenderNode is
				// supported.
				throw new NotSupportedException();
			}

			#endregion Public Methods
		}

		#endregion Private Classes
	}
}
