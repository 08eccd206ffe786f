/*
 * Offers an "Ungroup modifiers" context menu entry only when every selected modifier is a
 * ModifierGroup. IsApplicable walks the page object's modifier tree to find each selected key.
 * GetItem wraps an UngroupModifiersHistoryCommand, baked by the UI manager's container, in a menu
 * item adapter with the ungroup icon and no hotkey.
 */
using ModifierKey = Dratanor.Oak.Core.Modification.ModifierKey;
using Dratanor.Input;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Behavior.MenuItemCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Selections;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.SelectionSystem;
using Dratanor.UI.WpfControls;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.UI.ViewModels.ExtraServices.ModifierMenuItems
{
    public class UngroupModifierMenuItem : IHidableContextMenuItem
    {
        private IUIManager _uiManager;

        public UngroupModifierMenuItem(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        /// <summary>
        /// An empty selection returns true because the loop has nothing to reject. A selected key
        /// that is not found anywhere in the tree returns false.
        /// </summary>
        private bool AllSelectedIsType<T>(IModifiablePageObject pageObject, ISimpleSelectionManager selectionService)
        {
            var selectedModifiers = selectionService.Get<ModifierSelectionOld>().ToArray();
            
            var modifiers = pageObject.Modifiers.GetFirstLevel();

            foreach (var selectedModifier in selectedModifiers)
            {
                if (!ModifierIsType<T>(modifiers, selectedModifier.ModifierKey))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Depth-first search through nested groups, where the first modifier whose key matches
        /// decides the result. Example: with [A, G{B}] and key B, neither A nor G matches, so
        /// recursion into G finds B and returns whether B is a T.
        /// </summary>
        private bool ModifierIsType<T>(ImmutableArray<IModifier> modifiers, ModifierKey key)
        {
            foreach (var modifier in modifiers)
            {
                if (key == modifier.GetKey())
                {
                    return modifier is T;
                }

                // A false nested result does not end the loop, so the search continues with the
                // next sibling.
                if (modifier is ModifierGroup group && ModifierIsType<T>(group.Modifiers, key))
                {
                    return true;
                }
            }

            return false;
        }

        public ExtendedContextMenuItem GetItem(ISimpleSelectionManager selectionService, IModifiablePageObject pageObject)
        {
            var command = new UngroupModifiersHistoryCommand(pageObject.Key, selectionService);
            var barredCommand = _uiManager.StatefulCommandHandlerContainer.Bake(command);
            return ContextMenuFactory.CreateExtendedMenuItem(new StatefullCommandMenuItemAdapter(barredCommand, "Ungroup modifiers", AbstractIcons.Ungroup, Hotkey.None));
        }

        /// <summary>
        /// Groups nested inside groups also count, because ModifierIsType searches every level
        /// below the first.
        /// </summary>
        public bool IsApplicable(ISimpleSelectionManager selectionService, IModifiablePageObject pageObject)
        {
            return AllSelectedIsType<ModifierGroup>(pageObject, selectionService);
        }
    }
}
