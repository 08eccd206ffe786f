/*
 * Static helpers for the data grid controls: walking visual, logical and template parents,
 * matching binding expressions to the cell that holds them, testing DataGridNotificationTarget
 * flags, and copying dependency property values between related objects. Property transfer works
 * in three steps. TransferProperty marks one property of one object in a weak per-object table,
 * calls CoerceValue, then clears the mark. A coerce callback that calls
 * GetCoercedTransferPropertyValue therefore sees the mark only during that call.
 * ValidateWithoutUpdate uses BindingExpressionBelongsToElement, which relies on
 * FindContextElement, so that only the bindings under one cell are validated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Library.WPF;
namespace Dratanor.Oak.UI.Controls
{
	internal static class DataGridHelper
	{
		/// <summary>
		/// Escape character. In HasNonEscapeCharacters, text made only of this character does not
		/// count as typed text.
		/// </summary>
		private const char c_escapeChar = '\u001B';

		/// <summary>
		/// Records, for each object, which properties are currently being transferred.
		/// ConditionalWeakTable holds its keys weakly, so an entry does not keep its
		/// DependencyObject alive.
		/// </summary>
		private static readonly ConditionalWeakTable<DependencyObject, Dictionary<DependencyProperty, bool>> _propertyTransferEnabledMap = new ConditionalWeakTable<DependencyObject, Dictionary<DependencyProperty, bool>>();

		/// <summary>
		/// Finds the element a binding resolves against. A plain BindingExpression is read
		/// directly. For a MultiBindingExpression or PriorityBindingExpression, the children are
		/// searched in order, recursively, and the first non-null result is returned. Any other
		/// expression type, or children that all yield null, give null.
		/// </summary>
		private static DependencyObject FindContextElement(BindingExpressionBase beb)
		{
			var bindingExpression = beb as BindingExpression;
			if (bindingExpression != null)
			{
				return FindContextElementWithReflection(bindingExpression);
			}
			MultiBindingExpression multiBindingExpression;
			PriorityBindingExpression priorityBindingExpression;
			ReadOnlyCollection<BindingExpressionBase> childExpressions = (multiBindingExpression = (beb as MultiBindingExpression)) != null  ? multiBindingExpression.BindingExpressions : ((priorityBindingExpression = (beb as PriorityBindingExpression)) != null  ? priorityBindingExpression.BindingExpressions : null);

			if (childExpressions != null)
			{
				foreach (BindingExpressionBase bindingExpressionBase in childExpressions)
				{
					DependencyObject contextElement = FindContextElement(bindingExpressionBase);
					if (contextElement != null)
					{
						return contextElement;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Reads the ContextElement property by reflection, searching public and non-public
		/// instance members. A value that is not a DependencyObject yields null.
		/// </summary>
		private static DependencyObject FindContextElementWithReflection(BindingExpression be)
		{
			return typeof(BindingExpression).GetProperty("ContextElement", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(be) as DependencyObject;
		}

		/// <summary>
		/// Creates and registers an empty map on first use, so callers can write into the result
		/// directly.
		/// </summary>
		private static Dictionary<DependencyProperty, bool> GetPropertyTransferEnabledMapForObject(DependencyObject d)
		{
			Dictionary<DependencyProperty, bool> map;
			if (!_propertyTransferEnabledMap.TryGetValue(d, out map))
			{
				map = new Dictionary<DependencyProperty, bool>();
				_propertyTransferEnabledMap.Add(d, map);
			}
			return map;
		}

		/// <summary>
		/// True when the two flag sets share at least one bit, not only when all of value is set.
		/// For example, Cells | Rows tested against Rows is true.
		/// </summary>
		private static bool TestTarget(DataGridNotificationTarget target, DataGridNotificationTarget value)
		{
			return (target & value) != DataGridNotificationTarget.None;
		}

		/// <summary>
		/// Prefers the context element over the binding target and falls back to the target. Only a
		/// Visual or Visual3D is tested for descent; anything else, or a null target, returns
		/// false.
		/// </summary>
		internal static bool BindingExpressionBelongsToElement<T>(BindingExpressionBase beb, T element) where T : FrameworkElement
		{
			DependencyObject target = beb.Target;
			if (target != null)
			{
				DependencyObject dependencyObject = FindContextElement(beb) ?? target;
				if (dependencyObject is Visual || dependencyObject is System.Windows.Media.Media3D.Visual3D)
				{
					return dependencyObject.IsDescendantOf(element);
				}
			}
			return false;
		}

		/// <summary>
		/// Starts at the element's templated parent, not the element itself, and climbs the
		/// TemplatedParent chain. Returns null when the chain ends without a T.
		/// </summary>
		public static T FindParent<T>(FrameworkElement element) where T : FrameworkElement
		{
			FrameworkElement frameworkParent = element.TemplatedParent as FrameworkElement;
			while (frameworkParent != null)
			{
				T result = frameworkParent as T;
				if (result != null)
				{
					return result;
				}
				frameworkParent = (frameworkParent.TemplatedParent as FrameworkElement);
			}
			return default(T);
		}

		/// <summary>
		/// Unlike FindParent, this tests the element itself first. A content element's parent comes
		/// from ContentOperations.GetParent, or else from the logical Parent of a
		/// FrameworkContentElement; a plain ContentElement with neither ends the walk. Other
		/// objects move up with VisualTreeHelper.GetParent.
		/// </summary>
		public static T FindVisualParent<T>(DependencyObject element) where T : UIElement
		{
			DependencyObject dependencyObject = element;
			while (dependencyObject != null)
			{
				T result = dependencyObject as T;
				if (result != null)
				{
					return result;
				}
				ContentElement contentElement = dependencyObject as ContentElement;
				if (contentElement != null)
				{
					DependencyObject parent = ContentOperations.GetParent(contentElement);
					if (parent != null)
					{
						dependencyObject = parent;
					}
					else
					{
						FrameworkContentElement frameworkContentElement = contentElement as FrameworkContentElement;
						if (frameworkContentElement != null)
						{
							dependencyObject = frameworkContentElement.Parent;
						}
						else
						{
							dependencyObject = null;
						}
					}
				}
				else
				{
					dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
				}
			}
			return default(T);
		}

		public static object GetCoercedTransferPropertyValue(DependencyObject baseObject, object baseValue, DependencyProperty baseProperty, DependencyObject parentObject, DependencyProperty parentProperty)
		{
			return GetCoercedTransferPropertyValue(baseObject, baseValue, baseProperty, parentObject, parentProperty, null, null);
		}

		/// <summary>
		/// Chooses, among the object, its parent and its grandparent, the value whose
		/// BaseValueSource ranks highest. Example: the row's value comes from Default and the
		/// grid's from Local; Local ranks higher, so the grid's value is returned. The grandparent
		/// replaces the current winner only when strictly higher, so a tie keeps the nearer object.
		/// When the transfer flag is off, baseValue is returned untouched.
		/// </summary>
		public static object GetCoercedTransferPropertyValue(DependencyObject baseObject, object baseValue, DependencyProperty baseProperty, DependencyObject parentObject, DependencyProperty parentProperty, DependencyObject grandParentObject, DependencyProperty grandParentProperty)
		{
			object result = baseValue;
			if (IsPropertyTransferEnabled(baseObject, baseProperty))
			{
				ValueSource valueSource = DependencyPropertyHelper.GetValueSource(baseObject, baseProperty);
				BaseValueSource baseValueSource = valueSource.BaseValueSource;
				if (parentObject != null)
				{
					ValueSource parentValueSource = DependencyPropertyHelper.GetValueSource(parentObject, parentProperty);
					if (parentValueSource.BaseValueSource > baseValueSource)
					{
						result = parentObject.GetValue(parentProperty);
						baseValueSource = parentValueSource.BaseValueSource;
					}
				}
				if (grandParentObject != null)
				{
					ValueSource grandParentValueSource = DependencyPropertyHelper.GetValueSource(grandParentObject, grandParentProperty);
					if (grandParentValueSource.BaseValueSource > baseValueSource)
					{
						result = grandParentObject.GetValue(grandParentProperty);
						baseValueSource = grandParentValueSource.BaseValueSource;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Null arguments and empty text return false. Text made only of escape characters also
		/// returns false, so a lone ESC does not start editing.
		/// </summary>
		public static bool HasNonEscapeCharacters(TextCompositionEventArgs textArgs)
		{
			if (textArgs != null)
			{
				string text = textArgs.Text;
				int i = 0;
				int length = text.Length;
				while (i < length)
				{
					if (text[i] != c_escapeChar)
					{
						return true;
					}
					i++;
				}
			}
			return false;
		}

		public static bool IsDefaultValue(DependencyObject d, DependencyProperty dp)
		{
			return DependencyPropertyHelper.GetValueSource(d, dp).BaseValueSource == BaseValueSource.Default;
		}

		/// <summary>
		/// False when the object has no map, the property has no entry, or the entry is false.
		/// </summary>
		internal static bool IsPropertyTransferEnabled(DependencyObject d, DependencyProperty p)
		{
			Dictionary<DependencyProperty, bool> map;
			bool isEnabled;
			return _propertyTransferEnabledMap.TryGetValue(d, out map) && map.TryGetValue(p, out isEnabled) && isEnabled;
		}

		public static bool ShouldNotifyCellsPresenter(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.CellsPresenter);
		}

		public static bool ShouldNotifyCells(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.Cells);
		}

		public static bool ShouldNotifyColumnCollection(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.ColumnCollection);
		}

		public static bool ShouldNotifyColumnHeadersPresenter(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.ColumnHeadersPresenter);
		}

		public static bool ShouldNotifyColumnHeaders(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.ColumnHeaders);
		}

		public static bool ShouldNotifyColumns(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.Columns);
		}

		public static bool ShouldNotifyDataGrid(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.DataGrid);
		}

		public static bool ShouldNotifyDetailsPresenter(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.DetailsPresenter);
		}

		public static bool ShouldNotifyRowCollection(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.RowCollection);
		}

		public static bool ShouldNotifyRowHeadersPresenter(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.RowHeadersPresenter);
		}

		public static bool ShouldNotifyRowHeaders(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.RowHeaders);
		}

		public static bool ShouldNotifyRows(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.Rows);
		}

		/// <summary>
		/// True when any one of these six row-level flags is set.
		/// </summary>
		public static bool ShouldNotifyRowSubtree(DataGridNotificationTarget target)
		{
			DataGridNotificationTarget rowSubtreeTargets = DataGridNotificationTarget.Cells | DataGridNotificationTarget.CellsPresenter | DataGridNotificationTarget.DetailsPresenter | DataGridNotificationTarget.RefreshCellContent | DataGridNotificationTarget.RowHeaders | DataGridNotificationTarget.Rows;
			return TestTarget(target, rowSubtreeTargets);
		}

		public static bool ShouldRefreshCellContent(DataGridNotificationTarget target)
		{
			return TestTarget(target, DataGridNotificationTarget.RefreshCellContent);
		}

		/// <summary>
		/// When the source has only its default value, the target's local value is cleared rather
		/// than set. The target then falls back to its own default, style or inherited value
		/// instead of pinning the source's default locally.
		/// </summary>
		internal static void SyncProperty(DependencyObject source, DependencyObject target, DependencyProperty sourceProperty, DependencyProperty targetProperty)
		{
			if (IsDefaultValue(source, sourceProperty))
			{
				target.ClearValue(targetProperty);
				return;
			}
			target.SetValue(targetProperty, source.GetValue(sourceProperty));
		}

		/// <summary>
		/// The flag must be set before CoerceValue so the coerce callback can see it. Clearing it
		/// afterwards makes later coercions pass the base value through unchanged.
		/// </summary>
		public static void TransferProperty(DependencyObject d, DependencyProperty p)
		{
			Dictionary<DependencyProperty, bool> propertyTransferEnabledMapForObject = GetPropertyTransferEnabledMapForObject(d);
			propertyTransferEnabledMapForObject[p] = true;
			d.CoerceValue(p);
			propertyTransferEnabledMapForObject[p] = false;
		}

		/// <summary>
		/// Validates, without updating the source, only those binding expressions of the element's
		/// binding group that lie inside cell. Returns true when there is no binding group or no
		/// cell.
		/// </summary>
		internal static bool ValidateWithoutUpdate(FrameworkElement element, DataGridCell cell)
		{
			bool result = true;
			BindingGroup bindingGroup = element.BindingGroup;
			if (bindingGroup != null && cell != null)
			{
				Collection<BindingExpressionBase> bindingExpressions = bindingGroup.BindingExpressions;
				// The loop runs over a copy, so it covers exactly the expressions present at the
				// start even if the group's collection changes during validation.
				BindingExpressionBase[] snapshot = new BindingExpressionBase[bindingExpressions.Count];
				bindingExpressions.CopyTo(snapshot, 0);
				for (int i = 0; i < snapshot.Length; i++)
				{
					BindingExpressionBase bindingExpressionBase = snapshot[i];
					if (DataGridHelper.BindingExpressionBelongsToElement<DataGridCell>(bindingExpressionBase, cell))
					{
						// The call comes before &&, so every matching expression is validated even
						// after one fails. The result is false if any of them failed.
						result = (bindingExpressionBase.ValidateWithoutUpdate() && result);
					}
				}
			}
			return result;
		}
	}
}
