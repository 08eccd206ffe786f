/*
 * Defines two gallery elements: GalleryElement, a custom "gallery" that holds IGalleryChild items
 * such as buttons, and GalleryMsoElement, a childless gallery for a built-in control named by
 * idMso. The custom gallery's private constructor takes one argument for each of twenty-four
 * attributes. Its single factory fills only id, columns, rows, image, label, onAction, showLabel
 * and size, and passes null for the rest.
 */
using System.Collections.Generic;
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;

namespace Dratanor.Office.Extensibility.Elements
{
	/// <summary>
	/// Represents a xml element that can hold a ribbon gallery
	/// </summary>
	public class GalleryElement : ElementChildrenContainer<IGalleryChild>, IBoxChild
	{
		#region Factory Methods

		public static GalleryElement Create(
			string id,
			int? columns,
			int? rows,
			Size? size,
			string label,
			bool? showLabel,
			IEnumerable<IGalleryChild> children)
		{
			// Arguments are positional and must follow the constructor's order. For example,
			// columns 3 and rows 2 become Property values "3" and "2", while a null columns or
			// rows leaves that slot null.
			var element = new GalleryElement(
				new IdAttribute(new Attributes.Property(id)),
				children,
				columns.HasValue ? new ColumnsAttribute(new Attributes.Property(columns.Value.ToString())) : null,
				rows.HasValue ? new RowsAttribute(new Attributes.Property(rows.Value.ToString())) : null,
				null,
				null,
				new IconAttribute(new Callback("ImageCallback")),
				null,
				null,
				null,
				null,
				null,
				null,
				null,
				null,
				null,
				new LabelAttribute(new Attributes.Property(label)),
				new OnActionAttribute("ActionButtonCallback"),
				null,
				null,
				null,
				showLabel.HasValue ? new ShowLabelAttribute(showLabel.Value) : null,
				size.HasValue ? new SizeAttribute(size.Value) : null,
				null,
				null);

			// Unlike GroupElement.Create, an empty children sequence still yields an element here.
			return element;
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Children pass to the base in the given order, and a null sequence is rejected there with
		/// ArgumentNullException.
		/// </summary>
		private GalleryElement(
			IdAttribute id,
			IEnumerable<IGalleryChild> children,
			ColumnsAttribute columns,
			RowsAttribute rows,
			DescriptionAttribute description,
			EnabledAttribute enabled,
			IconAttribute image,
			ItemCountAttribute itemCount,
			ItemHeightAttribute itemHeight,
			ItemIdAttribute itemId,
			ItemImageAttribute itemImage,
			ItemLabelAttribute itemLabel,
			ItemScreentipAttribute itemScreentip,
			ItemSupertipAttribute itemSupertip,
			ItemWidthAttribute itemWidth,
			KeytipAttribute keytip,
			LabelAttribute label,
			OnActionAttribute onAction,
			ScreentipAttribute screentip,
			SelectedItemIdAttribute selectedItemId,
			SelectedItemIndexAttribute selectedItemIndex,
			ShowLabelAttribute showLabel,
			SizeAttribute size,
			SupertipAttribute supertip,
			VisibleAttribute visible
			) : base("gallery",
			new RibbonAttribute[] { id, columns, rows, description, enabled, image, itemCount, itemHeight, itemId, itemImage, itemLabel, itemScreentip, itemSupertip, itemWidth, keytip, label, onAction, screentip, selectedItemId, selectedItemIndex, showLabel, size, supertip, visible },
			children
			)
		{
		}

		#endregion
	}

	/// <summary>
	/// Represent a ribbon gallery built into the MS Office UI
	/// </summary>
	public class GalleryMsoElement : RibbonElement, IBoxChild
	{
		#region Constructor

		/// <summary>
		/// Each Create overload matches one of these private constructors: size only, size with
		/// showLabel, or label with size.
		/// </summary>
		private GalleryMsoElement(IdAttribute id, LabelAttribute label, SizeAttribute size) : base("gallery", new RibbonAttribute[] { id, label, size }) { }

		private GalleryMsoElement(IdAttribute id, SizeAttribute size) : base("gallery", new RibbonAttribute[] { id, size }) { }

		private GalleryMsoElement(IdAttribute id, SizeAttribute size, ShowLabelAttribute showLabel) : base("gallery", new RibbonAttribute[] { id, size, showLabel }) { }

		#endregion

		#region Factory Methods

		public static GalleryMsoElement Create(string idMso, Size size)
		{
			return new GalleryMsoElement(new IdAttribute(new BuiltinProperty(idMso)), new SizeAttribute(size));
		}

		public static GalleryMsoElement Create(string idMso, Size size, bool showLabel)
		{
			return new GalleryMsoElement(new IdAttribute(new BuiltinProperty(idMso)), new SizeAttribute(size), new ShowLabelAttribute(showLabel));
		}

		public static GalleryMsoElement Create(string idMso, string label, Size size)
		{
			return new GalleryMsoElement(new IdAttribute(new BuiltinProperty(idMso)), new LabelAttribute(new Attributes.Property(label)), new SizeAttribute(size));
		}

		#endregion
	}
}
