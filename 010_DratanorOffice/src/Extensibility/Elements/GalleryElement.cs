/*
 * Builds a custom gallery whose children are IGalleryChild items, such as SelectionItemElement and
 * LabelElement. Create fills only id, columns, rows, image, label, onAction, showLabel and size.
 * The item and selection attributes that the private constructor accepts are always null from
 * Create. Image and action are bound to the ImageCallback and ActionButtonCallback names.
 */
using Dratanor.Office.Extensibility.Attributes;
using Dratanor.Office.Extensibility.Interfaces;
using System.Collections.Generic;

namespace Dratanor.Office.Extensibility.Elements
{
    public class GalleryElement : ElementChildrenContainer<IGalleryChild>, IBoxChild, IGroupChild
    {
        /// <summary>
        /// Columns, rows, size and showLabel are nullable, so a caller can omit each of them on its
        /// own.
        /// </summary>
        public static GalleryElement Create(string id, int? columns, int? rows, Size? size, string label, bool? showLabel, IEnumerable<IGalleryChild> children)
        {
            return new GalleryElement(
                id: IdAttribute.Custom(id),
                children: children,
                columns: columns.HasValue ? new ColumnsAttribute(new Property(columns.Value.ToString())) : null,
                rows: rows.HasValue ? new RowsAttribute(new Property(rows.Value.ToString())) : null,
                description: null,
                enabled: null,
                image: new IconAttribute(new Callback("ImageCallback")),
                itemCount: null,
                itemHeight: null,
                itemId: null,
                itemImage: null,
                itemLabel: null,
                itemScreentip: null,
                itemSupertip: null,
                itemWidth: null,
                keytip: null,
                label: new LabelAttribute(new Property(label)),
                onAction: new OnActionAttribute("ActionButtonCallback"),
                screentip: null,
                selectedItemId: null,
                selectedItemIndex: null,
                showLabel: showLabel.HasValue ? new ShowLabelAttribute(showLabel.Value) : null,
                size: size.HasValue ? new SizeAttribute(size.Value) : null,
                supertip: null,
                visible: null);
        }

        /// <summary>
        /// Private, so Create is the only way to build one; the attribute array keeps the parameter
        /// order, and children are passed to the base separately.
        /// </summary>
        private GalleryElement(IdAttribute id, IEnumerable<IGalleryChild> children, ColumnsAttribute columns, RowsAttribute rows, DescriptionAttribute description, EnabledAttribute enabled, IconAttribute image, ItemCountAttribute itemCount, ItemHeightAttribute itemHeight, ItemIdAttribute itemId, ItemImageAttribute itemImage, ItemLabelAttribute itemLabel, ItemScreentipAttribute itemScreentip, ItemSupertipAttribute itemSupertip, ItemWidthAttribute itemWidth, KeytipAttribute keytip, LabelAttribute label, OnActionAttribute onAction, ScreentipAttribute screentip, SelectedItemIdAttribute selectedItemId, SelectedItemIndexAttribute selectedItemIndex, ShowLabelAttribute showLabel, SizeAttribute size, SupertipAttribute supertip, VisibleAttribute visible)
            : base("gallery", new IAttribute[] { id, columns, rows, description, enabled, image, itemCount, itemHeight, itemId, itemImage, itemLabel, itemScreentip, itemSupertip, itemWidth, keytip, label, onAction, screentip, selectedItemId, selectedItemIndex, showLabel, size, supertip, visible }, children)
        {
        }
    }
}
