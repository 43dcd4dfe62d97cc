/*
 * Defines an attached bool property that, when set to false on a TabControl, stops the user from
 * switching tabs by mouse click or keyboard focus. The change callback adds or removes two preview
 * handlers. The handler walks up the visual tree from the event source to find the TabItem the
 * event came from, and marks the event handled when that item isn't the selected one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PmsPlus
{
    public class TabControlExtensions
    {

        /// <summary>
        /// Defaults to true, so a TabControl behaves normally until the property is set to false;
        /// WPF runs the callback only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty AllowSelectionChangeProperty = DependencyProperty.RegisterAttached("AllowSelectionChange",
                                typeof(bool),                        // property type
                                typeof(TabControlExtensions),        // property's owner type
                                new PropertyMetadata(true, OnPropertyChanged));  // default value, event handler

        public static bool GetAllowSelectionChange(TabControl tabControl)
        {
            return (bool)tabControl.GetValue(AllowSelectionChangeProperty);
        }
        public static void SetAllowSelectionChange(TabControl tabControl, bool value)
        {
            tabControl.SetValue(AllowSelectionChangeProperty, value);
        }

        private static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tabControl = d as TabControl;
            if (tabControl != null)
            {
                bool allowSelectionChange;
                var newValue = e.NewValue;
                // A value that isn't a bool falls back to allowing selection.
                if (newValue is bool)
                {
                    allowSelectionChange = (bool)newValue;
                }
                else
                {
                    allowSelectionChange = true;
                }
                if (!allowSelectionChange)
                {
                    // The true branch removes exactly these two subscriptions; because the
                    // callback fires only on a change, each switch to false adds them once.
                    tabControl.PreviewMouseLeftButtonDown += TabControl_DoNotAllowSelectionChange;
                    tabControl.PreviewGotKeyboardFocus += TabControl_DoNotAllowSelectionChange;
                }
                else
                {
                    tabControl.PreviewMouseLeftButtonDown -= TabControl_DoNotAllowSelectionChange;
                    tabControl.PreviewGotKeyboardFocus -= TabControl_DoNotAllowSelectionChange;
                }
            }
        }


        static void TabControl_DoNotAllowSelectionChange(object sender,
                                RoutedEventArgs e)
        {
            Console. WriteLine("tab changed:" + e.RoutedEvent.Name);
            var t = (TabControl)sender;
            var ti = GetTabItem(e.Source);
            // Clicks on the selected tab and on content outside any TabItem pass through; only
            // events aimed at another tab are cancelled.
            if ((ti != null) && (ti != t.SelectedItem))
            {
                e.Handled = true;
            }
        }

        static TabItem GetTabItem(object source)
        {
            var currentObject = source as DependencyObject;
            if (currentObject != null)
            {
                if (source is TabItem)
                {
                    return (TabItem)currentObject;
                }
                else
                {
                    // Recurses through visual parents until it finds a TabItem or reaches the top
                    // of the tree, where GetParent returns null and so does this method.
                    return GetTabItem(VisualTreeHelper.GetParent(currentObject));
                }
            }
            return null;
        }
    }
}
