/*
 * A general ribbon button whose id, name, icon and tips are fixed at construction, and whose
 * enablement and click come from the injected action. Only the action's can-execute changes
 * invalidate it.
 */
using System;
using System.Reactive.Linq;

using Dratanor.Library.Meta;
using Dratanor.Office.Augmentation.Extensibility;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
	public class SimpleRibbonButton : IRibbonButton
	{
		private readonly IOfficeAction _buttonAction;

		/// <summary>
		/// The shorter constructors chain into the full one, with null for each tip they leave out.
		/// </summary>
		public SimpleRibbonButton(string id, string name, IOfficeAction buttonAction, AbstractIcons? icon) : this(id, name, buttonAction, icon, null, null, null)
		{
		}

		public SimpleRibbonButton(string id, string name, IOfficeAction buttonAction, AbstractIcons? icon, string keyTip) : this(id, name, buttonAction, icon, null, null, keyTip)
		{
		}

		public SimpleRibbonButton(string id, string name, IOfficeAction buttonAction, AbstractIcons? icon, string screenTip, string superTip, string keyTip)
		{
			Id = id;
			Name = name;
			_buttonAction = buttonAction;

			Icon = icon;
			ScreenTip = screenTip;
			SuperTip = superTip;
			KeyTip = keyTip;
		}

		public bool Enabled => _buttonAction.CanExecute();
		public AbstractIcons? Icon { get; }
		public string Id { get; }
		/// <summary>
		/// Unlike the state-aware buttons, this does not listen to application state, because none
		/// of its shown values depend on it.
		/// </summary>
		public IObservable<string> Invalidated => _buttonAction.CanExecuteChanged().Select(_ => Id);
		public string KeyTip { get; }
		public string Name { get; }
		public string ScreenTip { get; }
		public string SuperTip { get; }

		public void Click()
		{
			_buttonAction.Execute();
		}
	}
}
