/*
 * Builds four sample dimension index rows in the constructor and exposes them as a list of the
 * base index type.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using System.Collections.Generic;
using System.Windows;

namespace Dratanor.Oak.UI.Design
{
    sealed class EditDimensionStructureDVM
    {
        public EditDimensionStructureDVM()
        {
            // The list is typed to StructureDimensionIndexDVM, so each StructureDimensionIndexDVM4
            // must be assignable to it; the rows keep their insertion order.
            StructureDimensionIndices = new List<StructureDimensionIndexDVM>()
            {
                new StructureDimensionIndexDVM4()
                {
                    // HumanIndex counts from 1, so it equals list position plus one. The second
                    // and third rows start selected, and the first and fourth do not.
                    HumanIndex = 1,
                    Name = "Column A",
                    IsSelected = false
                },
                 new StructureDimensionIndexDVM4()
                {
                    HumanIndex = 2,
                    Name = "Column B",
                    IsSelected = true
                },
                 new StructureDimensionIndexDVM4()
                {
                    HumanIndex = 3,
                    Name = "Custom named col",
                    IsSelected = true
                },
                 new StructureDimensionIndexDVM4()
                {
                    HumanIndex = 4,
                    Name = "Column D",
                    IsSelected = false
                }
            };
        }

        public List<StructureDimensionIndexDVM> Items { get; }
        public List<StructureDimensionIndexDVM> StructureDimensionIndices { get; }
    }
}
