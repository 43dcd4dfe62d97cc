/*
 * Defines two attached string properties, MouseIn and MouseOut, which can be set on any
 * DependencyObject through the static Get and Set pairs.
 */
using System.Windows;

namespace PmsPlus.mainService
{
    public class MouseMoveManager : DependencyObject
    {
        /// <summary>
        /// Registered with an empty-string default, so GetMouseIn returns "" rather than null on an
        /// element where it was never set.
        /// </summary>
        public static readonly DependencyProperty MouseInProperty =
            DependencyProperty.RegisterAttached("MouseIn", typeof(string), typeof(MouseMoveManager), new PropertyMetadata(string.Empty));

        public static string GetMouseIn(DependencyObject obj)
        {
            return (string)obj.GetValue(MouseInProperty);
        }

        public static void SetMouseIn(DependencyObject obj, string value)
        {
            obj.SetValue(MouseInProperty, value);
        }

        public static readonly DependencyProperty MouseOutProperty =
            DependencyProperty.RegisterAttached("MouseOut", typeof(string), typeof(MouseMoveManager), new PropertyMetadata(string.Empty));

        public static string GetMouseOut(DependencyObject obj)
        {
            return (string)obj.GetValue(MouseOutProperty);
        }

        public static void SetMouseOut(DependencyObject obj, string value)
        {
            obj.SetValue(MouseOutProperty, value);
        }

    }
}
