/*
 * Declares selection operations over ISelection items, each with a single-item and a sequence
 * overload, plus a typed query and a membership test.
 */
using System.Collections.Generic;

namespace Dratanor.SelectionSystem
{
    /// <summary>
    /// Selects and deselects selections of any kind.
    /// </summary>
    public interface ISelectionService
    {
        void Deselect();

        void Deselect(IEnumerable<ISelection> selections);

        void Deselect(ISelection selection);

        /// <summary>
        /// The constraint allows only reference types that implement ISelection as T.
        /// </summary>
        IEnumerable<T> Get<T>() where T : class, ISelection;

        bool IsSelected(ISelection selection);

        void SelectOnly(IEnumerable<ISelection> selections);

        void SelectOnly(ISelection selection);

        void SelectToggle(IEnumerable<ISelection> selections);

        void SelectToggle(ISelection selection);

        void Select(IEnumerable<ISelection> selections);

        void Select(ISelection selection);
    }
}
