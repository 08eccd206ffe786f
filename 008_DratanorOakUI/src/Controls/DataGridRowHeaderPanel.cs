/*
 * Lays out row headers in a vertical stack whose heights are taken from the grid's cells
 * presenter, so each header lines up with the body row at the same position. Both layout passes
 * find the grid through ParentPresenter and return Size.Empty until it and its CellsPresenter
 * exist. The panel registers itself as the presenter's InternalItemsHost when it becomes the host
 * for that presenter's own generator, and clears the registration when it stops being host.
 */
namespace Dratanor.Oak.UI.Controls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    public sealed class DataGridRowHeaderPanel : Panel
    {
        static DataGridRowHeaderPanel()
        {
            // Local mode orders tab indexes, which PrepareRowHeader sets from each row's display
            // index, within this panel only.
            KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(DataGridRowHeaderPanel), new FrameworkPropertyMetadata(KeyboardNavigationMode.Local));
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            DataGridRowHeadersPresenter parentPresenter = this.ParentPresenter;
            if (parentPresenter == null)
            {
                return Size.Empty;
            }
            if (parentPresenter.ParentDataGrid.CellsPresenter == null)
            {
                return Size.Empty;
            }
            // Only the width is used; each child's height comes from rowHeights.
            Size finalSize2 = new Size(finalSize.Width, 20.0);
            DataGridViewport viewport = parentPresenter.ParentDataGrid.Viewport;
            double[] rowHeights = parentPresenter.ParentDataGrid.CellsPresenter.InternalItemsHost.RowHeights;
            int index = 0;
            double y = 0.0;
            // Starting y at minus the heights of the rows above the viewport's FirstRow shifts the
            // stack up so the first visible row lands at 0. Example: FirstRow 2 and heights 20,
            // 30, 25 place children 0, 1 and 2 at y -50, -30 and 0. Child k takes rowHeights[k],
            // so the array needs an entry for each child and for each row before FirstRow.
            for (int i = 0; i < viewport.FirstRow; i++)
            {
                y -= rowHeights[i];
            }
            foreach (UIElement element in base.InternalChildren)
            {
                double height = rowHeights[index];
                Rect finalRect = new Rect(0.0, y, finalSize2.Width, height);
                element.Arrange(finalRect);
                y += height;
                index++;
            }
            return finalSize;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            DataGridRowHeadersPresenter parentPresenter = this.ParentPresenter;
            if (parentPresenter == null)
            {
                return Size.Empty;
            }
            if (parentPresenter.ParentDataGrid.CellsPresenter == null)
            {
                return Size.Empty;
            }
            DataGridViewport viewport = parentPresenter.ParentDataGrid.Viewport;
            double[] rowHeights = parentPresenter.ParentDataGrid.CellsPresenter.InternalItemsHost.RowHeights;
            // Children are measured with a fixed height of 20; the returned width is that of the
            // widest child.
            Size availableSize2 = new Size(availableSize.Width, 20.0);
            double a = 0.0;
            double y = 0.0;
            int index = 0;
            for (int i = 0; i < viewport.FirstRow; i++)
            {
                y -= rowHeights[i];
            }
            foreach (UIElement element in base.InternalChildren)
            {
                double height = rowHeights[index];
                element.Measure(availableSize2);
                a = Math.Max(element.DesiredSize.Width, a);
                y += height;
                index++;
            }
            // The returned height is the sum of the child heights minus the rows above FirstRow;
            // with the example heights and FirstRow 2 that is 75 - 50 = 25.
            return new Size(a, y);
        }

        protected override void OnIsItemsHostChanged(bool oldIsItemsHost, bool newIsItemsHost)
        {
            base.OnIsItemsHostChanged(oldIsItemsHost, newIsItemsHost);
            if (newIsItemsHost)
            {
                ItemsControl parentPresenter = this.ParentPresenter;
                if (parentPresenter != null)
                {
                    IItemContainerGenerator itemContainerGenerator = parentPresenter.ItemContainerGenerator;
                    // Registers only when the presenter's generator is the one for this panel,
                    // meaning the panel hosts the presenter's items directly.
                    if ((itemContainerGenerator != null) && (itemContainerGenerator == itemContainerGenerator.GetItemContainerGeneratorForPanel(this)))
                    {
                        DataGridRowHeadersPresenter presenter2 = parentPresenter as DataGridRowHeadersPresenter;
                        if (presenter2 != null)
                        {
                            presenter2.InternalItemsHost = this;
                        }
                    }
                }
            }
            else
            {
                ItemsControl control = this.ParentPresenter;
                if (control != null)
                {
                    DataGridRowHeadersPresenter presenter3 = control as DataGridRowHeadersPresenter;
                    // Clears the slot only if it still points at this panel, so a panel that has
                    // taken over hosting is not unregistered.
                    if ((presenter3 != null) && (presenter3.InternalItemsHost == this))
                    {
                        presenter3.InternalItemsHost = null;
                    }
                }
            }
        }

        /// <summary>
        /// The panel's templated parent must itself be templated by a DataGridRowHeadersPresenter;
        /// otherwise this returns null and layout yields Size.Empty.
        /// </summary>
        private DataGridRowHeadersPresenter ParentPresenter
        {
            get
            {
                FrameworkElement templatedParent = this.TemplatedParent as FrameworkElement;
                if (templatedParent != null)
                {
                    return (templatedParent.TemplatedParent as DataGridRowHeadersPresenter);
                }
                return null;
            }
        }
    }
}
