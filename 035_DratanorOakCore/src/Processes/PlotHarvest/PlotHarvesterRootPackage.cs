using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Foundation;
using System;
using System.Collections.Generic;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.PlotHarvest
{
	/// <summary>
	/// Root syntax node for purpose of plot harvest.
	/// </summary>
	public class PlotHarvesterRootPackage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlotHarvesterRootPackage"/> class.
		/// </summary>
		/// <param name="categoryAxis">
		/// The category axis.
		/// </param>
		/// <param name="valueAxes">
		/// The value axes.
		/// </param>
		public PlotHarvesterRootPackage(Maybe<SyntaxNodePath<CategoryAxisAnnotation>> categoryAxis, IEnumerable<SyntaxNodePath<ValueAxisAnnotation>> valueAxes)
		{
			// The category axis may be absent, but the value axes must be given, even if empty.
			CategoryAxis = categoryAxis;
			ValueAxes = valueAxes ?? throw new ArgumentNullException(nameof(valueAxes));
		}

		/// <summary>
		/// Gets the category axis.
		/// </summary>
		/// <value>
		/// The category axis.
		/// </value>
		public Maybe<SyntaxNodePath<CategoryAxisAnnotation>> CategoryAxis { get; }

		/// <summary>
		/// Gets the value axes.
		/// </summary>
		/// <value>
		/// The value axes.
		/// </value>
		public IEnumerable<SyntaxNodePath<ValueAxisAnnotation>> ValueAxes { get; }
	}
}
