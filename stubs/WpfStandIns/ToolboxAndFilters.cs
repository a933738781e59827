// STAND-INS for TomsToolbox.Wpf.Composition, DataGridExtensions and Actipro's DelegateCommand, which no
// registry serves. Only what the TView WPF client uses. With the real packages, reference them instead of
// this project.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("urn:tom-englert.de/DataGridExtensions", "DataGridExtensions")]

namespace ActiproSoftware.Windows.Input
{
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public DelegateCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }
}

namespace TomsToolbox.Wpf.Composition.AttributedModel
{
    /// <summary>Marks a view as the data template of a view model type.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataTemplateAttribute : Attribute
    {
        public DataTemplateAttribute(Type dataType)
        {
            DataType = dataType;
        }

        public Type DataType { get; private set; }
    }
}

namespace DataGridExtensions
{
    /// <summary>Filters a column to the values chosen from its distinct values; no choice shows all.</summary>
    public class MultipleChoiceContentFilter
    {
        public MultipleChoiceContentFilter(IEnumerable<string> items, IEnumerable<string> existingValues)
        {
            Items = items == null ? null : new HashSet<string>(items);
        }

        public ISet<string> Items { get; private set; }

        public bool IsMatch(object value)
        {
            return Items == null || Items.Count == 0 || Items.Contains(value as string ?? value?.ToString());
        }
    }

    public static class DataGridFilter
    {
        /// <summary>
        /// Setting this here only stores the flag: no filter controls appear in the column headers
        /// and no rows are hidden, unlike DataGridExtensions, where enabling it adds them.
        /// </summary>
        public static readonly DependencyProperty IsAutoFilterEnabledProperty = DependencyProperty.RegisterAttached("IsAutoFilterEnabled", typeof(bool), typeof(DataGridFilter));

        public static bool GetIsAutoFilterEnabled(DataGrid grid)
        {
            return (bool)grid.GetValue(IsAutoFilterEnabledProperty);
        }

        public static void SetIsAutoFilterEnabled(DataGrid grid, bool value)
        {
            grid.SetValue(IsAutoFilterEnabledProperty, value);
        }
    }

    public static class DataGridFilterColumn
    {
        /// <summary>
        /// A filter set here is only stored and never applied to the grid's rows, unlike
        /// DataGridExtensions, which filters the rows with it.
        /// </summary>
        public static readonly DependencyProperty FilterProperty = DependencyProperty.RegisterAttached("Filter", typeof(object), typeof(DataGridFilterColumn));

        public static object GetFilter(DataGridColumn column)
        {
            return column.GetValue(FilterProperty);
        }

        public static void SetFilter(DataGridColumn column, object value)
        {
            column.SetValue(FilterProperty, value);
        }
    }
}
