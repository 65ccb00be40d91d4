/*
 * Defines an attached "ToolTip" property that any element can carry and that, being registered to
 * inherit, flows down the element tree to descendants without a value of their own. GetToolTip and
 * SetToolTip are the accessors XAML uses, and both throw ArgumentNullException for a null element.
 */
using System;
using System.Windows;

namespace CollectSearch.GUI.Common
{
    public static class ToolTipHelper
    {
        public static DependencyProperty ToolTipProperty;
        static ToolTipHelper()
        {
            // Registered in the static constructor, so it exists before any accessor runs; the
            // default is null, and the validation callback accepts every value, null included.
            ToolTipHelper.ToolTipProperty = DependencyProperty.RegisterAttached(
                                            "ToolTip",
                                            typeof(object),
                                            typeof(ToolTipHelper),
                                            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits),
                                            new ValidateValueCallback((object target) => { return ValidateToolTip(target); }));
        }

        [AttachedPropertyBrowsableForChildren]
        public static object GetToolTip(DependencyObject element)
        {
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }
            DependencyObject temp = element;
            object value = temp.GetValue(ToolTipHelper.ToolTipProperty);
            return value;
        }


        public static void SetToolTip(DependencyObject element, object tooltip)
        {
            if (null == element)
            {
                throw new ArgumentNullException("element");
            }
            element.SetValue(ToolTipHelper.ToolTipProperty, tooltip);
        }

        private static bool ValidateToolTip(object value)
        {
            return true;
        }
    }
}
