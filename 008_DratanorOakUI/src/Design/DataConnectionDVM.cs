/*
 * Describes a data connection with five linked page objects, a state and an error record, and
 * derives two status flags from them. Each subclass changes one input in its constructor. These
 * constructors run after the base constructor has created the page list and ErrorState.
 */
using Dratanor.Elements;
using Dratanor.Foundation;
using Dratanor.Foundation.Arc;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.ViewModels.DataConnections;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Grunt.Chromatics;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Windows.Media;

namespace Dratanor.Oak.UI.Design
{
    class DataConnectionDVM
    {
        public int PageObjectCount { get; set; } = 3;
        /// <summary>
        /// Reads PageObjectCount, not PageObjects, so the flag follows the number set here even
        /// when the list length differs.
        /// </summary>
        public bool HasPageObjects => PageObjectCount > 0;

        public DataConnectionDVM()
        {
            PageObjects = new List<DataConnectionPageObjectDVM>()
            {
                 new DataConnectionPageObjectDVM("Visual grid", "slide 2"),
                 new DataConnectionPageObjectDVM("Column chart", "slide 2"),
                 new DataConnectionPageObjectDVM("Visual grid", "slide 2"),
                 new DataConnectionPageObjectDVM("Combined chart", "slide 4"),
                 new DataConnectionPageObjectDVM("Line chart", "slide 5")
            };
            ErrorState = new DataConnectionErrorState();
        }
        public List<DataConnectionPageObjectDVM> PageObjects { get; set; }

        /// <summary>
        /// True only when State is NewDataAvailable, HasError is false and no fetch is running.
        /// DataConnectionDVM4 sets IsFetching, so there both this flag and IsUpToDate are false
        /// whatever State holds.
        /// </summary>
        public bool IsNewDataAvailable => State == DataState.NewDataAvailable && !ErrorState.HasError && !IsFetching;
        public bool IsUpToDate => State == DataState.UpToDate && !ErrorState.HasError && !IsFetching;
        public bool IsFetching { get; set; } 
        public bool WorkbookMissing { get; set; }
        public DataConnectionErrorState ErrorState { get; }
        public DataState State { get; set; }
    }

    sealed class DataConnectionDVM2 : DataConnectionDVM
    {
        public DataConnectionDVM2()
        {
            State = DataState.NewDataAvailable;
        }
    }

    sealed class DataConnectionDVM3 : DataConnectionDVM
    {
        public DataConnectionDVM3()
        {
            // ErrorState already exists because the base constructor runs first. It is get-only,
            // so the message and two flags are passed through this method.
            ErrorState.SetErrorState("Workbook not found", true, true);
        }
    }

    sealed class DataConnectionDVM4 : DataConnectionDVM
    {
        public DataConnectionDVM4()
        {
            IsFetching = true;
        }
    }

    sealed class DataConnectionPageObjectDVM
    {
        public DataConnectionPageObjectDVM()
        {
            // The parameterless form gives a fixed sample description and page name.
            Description = "Visual grid";
            PageName = "slide 1";
        }
        public DataConnectionPageObjectDVM(string description, string pageName)
        {
            Description = description;
            PageName = pageName;
        }
        public string Description { get; }
        public string PageName { get; }
    }
}
