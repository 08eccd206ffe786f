using System;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;

namespace Dratanor.Oak.UI.Windows
{
    /// <summary>
    /// Shows a view model through its view, found by the project's naming (<see cref="PopUpWindow.ViewOf"/>):
    /// the type's own view, else the view of the nearest base type that has one (a generic view model by
    /// its name without its arity), with the view model as the view's data context. Windows, popups and
    /// any ContentControl in markup (ContentTemplateSelector="{x:Static windows:ViewTemplateSelector.Instance}")
    /// use this one lookup.
    /// </summary>
    public sealed class ViewTemplateSelector : DataTemplateSelector
    {
        public static readonly ViewTemplateSelector Instance = new ViewTemplateSelector();

        private readonly ConcurrentDictionary<Type, DataTemplate> _templates = new ConcurrentDictionary<Type, DataTemplate>();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null || item is UIElement)
            {
                return null;
            }

            return _templates.GetOrAdd(item.GetType(), type =>
            {
                for (var current = type; current != null && current != typeof(object); current = current.BaseType)
                {
                    if (PopUpWindow.ViewOf(current.IsGenericType ? current.GetGenericTypeDefinition() : current) is { } view)
                    {
                        return new DataTemplate { VisualTree = new FrameworkElementFactory(view) };
                    }
                }

                return null;
            });
        }
    }
}
