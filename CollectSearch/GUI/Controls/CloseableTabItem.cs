/*
 * A tab item whose template may contain a close button. Clicking that button raises a bubbling
 * CloseTab routed event, so an ancestor such as the hosting tab control can handle it and remove
 * the tab.
 */
using System.Windows;
using System.Windows.Controls;

namespace CollectSearch.GUI.Controls
{
    public class CloseableTabItem : TabItem  
    {  
        public static readonly RoutedEvent CloseTabEvent =  
            EventManager.RegisterRoutedEvent("CloseTab", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CloseableTabItem));  
      
        public event RoutedEventHandler CloseTab  
        {  
            add { AddHandler(CloseTabEvent, value); }  
            remove { RemoveHandler(CloseTabEvent, value); }  
        }  
      
        static CloseableTabItem()  
        {  
            // WPF then looks up the default style keyed by this type rather than by TabItem, so
            // that style's template is the one that has to provide the PART_Close button.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CloseableTabItem),  
                new FrameworkPropertyMetadata(typeof(CloseableTabItem)));  
        }  
      
        public override void OnApplyTemplate()  
        {  
            base.OnApplyTemplate();  
      
            // If the template has no Button named PART_Close, no handler is attached and the tab
            // has no way to close itself.
            var closeButton = GetTemplateChild("PART_Close") as System.Windows.Controls.Button;
            if (closeButton != null)  
            {  
                closeButton.Click += closeButton_Click;
            }  
        }  
      
        // Raise CloseTab event to hosting TabControl  
        void closeButton_Click(object sender, RoutedEventArgs e)  
        {  
            RaiseEvent(new RoutedEventArgs(CloseTabEvent, this));  
        }  
  
    }  
}  
