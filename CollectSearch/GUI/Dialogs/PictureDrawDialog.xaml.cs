/*
 * A dialog where the user picks a drawing color, a pen thickness and whether to draw as a
 * highlighter; after OK the caller reads IsHighlighter, Thickness and SelectColor. Colors are kept
 * as WPF Color values whose alpha byte is 0x54 in highlighter mode and 0xFF otherwise. The picked
 * RGB hex string is stored under "MarkerColor" in Application.Current.Properties, and checking the
 * highlighter reads it back. Checking the highlighter saves the current color in penColor, and
 * unchecking puts it back.
 */
using CollectSearch.GUI.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using DataLayer;
using System.Windows.Ink;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// PictureDrawDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PictureDrawDialog : Window
    {
        private bool isHighlighter = false;
        private int thickness = 3;
        private Color selectColor;
        /// <summary>
        /// Holds the color that was in use just before highlighter mode was switched on, so
        /// unchecking can restore it.
        /// </summary>
        private Color penColor;

        public bool IsHighlighter
        {
            get { return isHighlighter; }
            set { isHighlighter = value; }
        }

        public int Thickness
        {
            get { return thickness; }
            set { thickness = value; }
        }

        public Color SelectColor
        {
            get { return selectColor; }
            set { selectColor = value; }
        }

        public PictureDrawDialog()
        {
            InitializeComponent();

            //在这里执行的是为了不抛出错误的重要语句。
            //Pre-loading the DB-Context, so it won't 
            //throw an exception later.(var w = this.CurrentWorkspace is called....)
            Globals.OpenProject.Category.WorkspaceReference.Load();
            // The start color is red. The alpha prefix follows the checkbox, so "#54FF0000" is a
            // translucent red and "#FFFF0000" is an opaque red.
            string color = "FF0000";
            if (chboxHighlighter.IsChecked == true)
            {
                color = "#54" + color;
            }
            else
            {
                color = "#FF" + color;
            }
            selectColor = (Color)ColorConverter.ConvertFromString(color);
            txtBoxLocation.Background = new SolidColorBrush(Color.FromArgb(selectColor.A, selectColor.R, selectColor.G, selectColor.B));
        }

        private void txtBoxLocation_MouseEnter(object sender, MouseEventArgs e)
        {
            // Copies the current text into the tooltip each time the mouse enters, so the tooltip
            // shows the latest text.
            txtBoxLocation.ToolTip = txtBoxLocation.Text;
        }

        /// <summary>
        /// Converts from System.Drawing.Color r,g,b into 6-characters Hex triplet
        /// colorref for web
        /// </summary>
        public static string ToHex(System.Drawing.Color color)
        {
            // Transparent returns the word "Transparent" rather than hex, so callers that prepend
            // an alpha prefix would not get a parseable color string from it.
            if (System.Drawing.Color.Transparent == color)
            {
                return "Transparent";
            }

            // Masking with 0xFFFFFF drops the alpha byte, so ARGB 0xFF123456 becomes "123456",
            // padded to six digits by "X6".
            return "" + (color.ToArgb() & 0xFFFFFF).ToString("X6");
        }

        private void btnSelectColor_Click(object sender, RoutedEventArgs e)
        {
            var colorDialog = new System.Windows.Forms.ColorDialog();
            colorDialog.ShowHelp = false;
            colorDialog.AllowFullOpen = false;
            colorDialog.FullOpen = false;
            colorDialog.SolidColorOnly = true;
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string colorString = ToHex(colorDialog.Color);
                string color = null;
                if (chboxHighlighter.IsChecked == true)
                {
                    color = "#54" + colorString;
                }
                else
                {
                    color = "#FF" + colorString;
                }

                Color colorMedia = (Color)ColorConverter.ConvertFromString(color);

                // Only the RGB part is stored, without alpha, so the highlighter checkbox can add
                // its own 0x54 prefix when it reads this value back.
                Application.Current.Properties["MarkerColor"] = colorString;

                txtBoxLocation.Background = new SolidColorBrush(Color.FromArgb(colorMedia.A, colorMedia.R, colorMedia.G, colorMedia.B));
                selectColor = colorMedia;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (chboxHighlighter.IsChecked == true)
            {
                isHighlighter = true;
            }
            else
            {
                isHighlighter = false;
            }
            // A value that is not an integer makes Convert.ToInt32 throw here, before DialogResult
            // is set.
            thickness = Convert.ToInt32(thicknessTextbox.Text);
            this.DialogResult = true;
            this.Close();
        }

        private void decrementThickness_Click(object sender, RoutedEventArgs e)
        {
            int value = Convert.ToInt32(thicknessTextbox.Text);
            // Stepping keeps the value within 0 to 60: decrementing 0 leaves 0 and incrementing 60
            // leaves 60. A typed value outside that range is only moved back toward it by one step
            // per click.
            if (value > 0)
            {
                value = value - 1;
            }
            thicknessTextbox.Text = value.ToString();
        }

        private void incrementThickness_Click(object sender, RoutedEventArgs e)
        {
            int value = Convert.ToInt32(thicknessTextbox.Text);
            if (value < 60)
            {
                value = value + 1;
            }
            thicknessTextbox.Text = value.ToString();
        }

        private void chboxHighlighter_Unchecked(object sender, RoutedEventArgs e)
        {
            // Leaving highlighter mode resets the thickness to 3 and restores the color that was
            // saved when the box was checked.
            thicknessTextbox.Text = "3";
            selectColor = penColor;
            txtBoxLocation.Background = new SolidColorBrush(selectColor);
        }

        private void chboxHighlighter_Checked(object sender, RoutedEventArgs e)
        {
            // The current color must be saved before selectColor is overwritten below; otherwise
            // unchecking could not restore it.
            penColor = selectColor;
            thicknessTextbox.Text = "12";
            chboxStraightLine.IsChecked = true;
            string colorString = Application.Current.Properties["MarkerColor"] as string;
            if (string.IsNullOrEmpty(colorString))
            {
                // When no marker color has been stored yet, green is used, giving "#5400FF00".
                colorString = "00FF00";
            }
            string color = "#54" + colorString;
            Color colorMedia = (Color)ColorConverter.ConvertFromString(color);

            txtBoxLocation.Background = new SolidColorBrush(Color.FromArgb(colorMedia.A, colorMedia.R, colorMedia.G, colorMedia.B));
            selectColor = colorMedia;
        }
    }
}
