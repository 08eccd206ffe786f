/*
 * Assembles the context menu service for modifiers: each call builds a new
 * ModifierContextMenuService and registers one menu item object per modifier action before
 * returning it. The items hold the UI manager, and some also hold the document utilities.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ExtraServices;
using Dratanor.Oak.UI.ViewModels.ExtraServices.ModifierMenuItems;

namespace Dratanor.Oak.UI
{
	public class ModifierContextMenuFactory : IModifierContextMenuFactory
	{
		public IContextMenuService GenerateContextMenuService(IUIManager uiManager, DocumentUtilityHub documentUtilities)
		{
			// A fresh service is built on every call, so menus produced by separate calls share no
			// item instances.
			ModifierContextMenuService modifierContextMenuService = new ModifierContextMenuService();

			// Seven items are registered in this sequence. Only Disable, Enable and Copy also
			// receive documentUtilities.
			modifierContextMenuService.AddMenuItem(new DeleteModifierMenuItem(uiManager));
			modifierContextMenuService.AddMenuItem(new DisableModifierMenuItem(uiManager, documentUtilities));
			modifierContextMenuService.AddMenuItem(new EnableModifierMenuItem(uiManager, documentUtilities));
			modifierContextMenuService.AddMenuItem(new CopyModifierMenuItem(uiManager, documentUtilities));
			modifierContextMenuService.AddMenuItem(new DuplicateModifierMenuItem(uiManager));
			modifierContextMenuService.AddMenuItem(new GroupModifierMenuItem(uiManager));
			modifierContextMenuService.AddMenuItem(new UngroupModifierMenuItem(uiManager));

			return modifierContextMenuService;
		}
	}
}
