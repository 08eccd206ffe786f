/*
 * Event data for a successful save: the full name before the save, possibly null, and the full
 * name after it.
 */
using System;

namespace Dratanor.Excel
{
    public class WorkbookSavedEventArgs : EventArgs
    {
        public WorkbookSavedEventArgs(string lastSaveName, string newSaveName)
        {
            LastSaveName = lastSaveName;
            NewSaveName = newSaveName;
        }

        public string LastSaveName { get; set; }

        public string NewSaveName { get; set; }
    }
}
