/*
 * Builds the About window entirely in code: a centred, fixed-size window sized to a stack of three
 * text lines and an OK button that closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// The About window: product name, version and product id.
    /// </summary>
    public class HelpAbout : Window
    {
        public HelpAbout(string version, string productId)
        {
            Title = "About";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            StackPanel panel = new StackPanel();
            panel.Margin = new Thickness(20);
            // The product name comes from the Windows Forms Application class, so this WPF window
            // also depends on System.Windows.Forms.
            panel.Children.Add(new TextBlock { Text = System.Windows.Forms.Application.ProductName, FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = "Version " + version });
            panel.Children.Add(new TextBlock { Text = "Product ID " + productId });

            // IsDefault and IsCancel let both Enter and Escape press OK, so either key closes the
            // window through the Click handler.
            Button btnOK = new Button { Content = "OK", Width = 75, Margin = new Thickness(0, 15, 0, 0), IsDefault = true, IsCancel = true };
            btnOK.HorizontalAlignment = HorizontalAlignment.Right;
            btnOK.Click += delegate { Close(); };
            panel.Children.Add(btnOK);

            Content = panel;
        }
    }
}
