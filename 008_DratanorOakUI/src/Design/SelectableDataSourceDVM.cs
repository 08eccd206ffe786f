/*
 * Constant sample data for previewing one selectable data source row: a spreadsheet path with a
 * cell range, an icon, an inactive state and a usage count given as text.
 */
using Dratanor.Library.Meta;
using Dratanor.UI.Services;

namespace Dratanor.Oak.UI.Design
{
    public class SelectableDataSourceDVM
    {
        public string AddressDetail
        {
            get { return "Sheet!A1:F3"; }
        }

        public string Address
        {
            get { return @"C:\ADirectory\Example.xlsx"; }
        }

        public AbstractIcons ConnectionTypeIcon
        {
            get { return AbstractIcons.EditTools; }
        }

        public bool IsActive
        {
            get { return false; }
        }

        public IMeasuredStringContraction MeasuredStringContraction
        {
            // A new contraction object is created on every read.
            get { return new MeasuredURLStringContraction(); }
        }

        public string UsageCount
        {
            get { return "4"; }
        }
    }
}
