/*
 * A WPF dialog that collects a caption's text, text colour, background tint and font. The
 * constructor fills a name-to-name map of installed font families and sets default swatch brushes.
 * The colour buttons open a WinForms colour picker, turn the pick into a WPF colour through a hex
 * string, and paint a swatch. The font button stores a WinForms font, and OK copies the text box
 * into MyText, so callers read MyText, SelectColor and SelectFont once ShowDialog returns true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for AddTextDialog.xaml
    /// </summary>
    public partial class AddTextDialog : Window
    {
        int myFont = 5;
        /// <summary>
        /// Holds the default colour (all channels zero) until a text colour is picked, even though
        /// the swatch starts DarkRed.
        /// </summary>
        Color selectColor;
        public int MyFont
        {
            get
            {
                return myFont;
            }

            set
            {
                myFont = value;
            }
        }

        public Color SelectColor
        {
            get
            {
                return selectColor;
            }

            set
            {
                selectColor = value;
            }
        }

        string myText;
        public string MyText
        {
            get
            {
                return myText;
            }

            set
            {
                myText = value;
            }
        }

        Dictionary<string, string> _fontFamily;
        public Dictionary<string, string> FontFamily
        {
            get
            {
                return _fontFamily;
            }

            set
            {
                _fontFamily = value;
            }
        }
        public System.Drawing.Font SelectFont; 
        public AddTextDialog()
        {
            InitializeComponent();
            System.Drawing.Text.InstalledFontCollection installedFontCollection = new System.Drawing.Text.InstalledFontCollection();
            System.Drawing.FontFamily[] fontFamilies = installedFontCollection.Families;
            _fontFamily = new Dictionary<string, string>();
            // Dictionary.Add throws if two families report the same name.
            foreach (System.Drawing.FontFamily font in fontFamilies)
                _fontFamily.Add(font.Name, font.Name);
            textColor.Background = System.Windows.Media.Brushes.DarkRed;
            backColor.Background = System.Windows.Media.Brushes.White;

            textBox.Focus();
           
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a modally shown window, but the rest of this handler
            // still runs, so MyText is filled before ShowDialog returns.
            this.DialogResult = true;
            myText = textBox.Text;
        }

        private void txtBoxLocation_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The tooltip is refreshed on each mouse entry, so it shows the current text.
            textBox.ToolTip = textBox.Text;
        }
        public static string ToHex(System.Drawing.Color color)
        {
            if (System.Drawing.Color.Transparent == color) return "Transparent";
            // The mask drops the alpha byte and X6 prints six uppercase hex digits, e.g. ARGB
            // FF1E90FF gives "1E90FF".
            return "" + ((color.ToArgb() & 0x00FFFFFF).ToString("X6"));
        }

        private void btnSelectColor_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
            dlg.ShowHelp = false;
            dlg.AllowFullOpen = false;
            dlg.FullOpen = false;
            dlg.SolidColorOnly = true;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string hex = ToHex(dlg.Color);

                // A six-digit "#RRGGBB" string parses as a fully opaque colour.
                string color = "#" + hex;
                System.Windows.Media.Color c = (Color)ColorConverter.ConvertFromString(color);
                textColor.Background = new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
                selectColor = c;
            }
        }

        private void btnSelectBackColor_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
            dlg.ShowHelp = false;
            dlg.AllowFullOpen = false;
            dlg.FullOpen = false;
            dlg.SolidColorOnly = true;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string hex = ToHex(dlg.Color);

                // The "54" prefix becomes the alpha byte (84 of 255, about a third opaque), e.g.
                // white gives "#5454FFFFFF" shortened to "#54FFFFFF".
                string color = "#54" + hex;
                System.Windows.Media.Color c = (Color)ColorConverter.ConvertFromString(color);
                backColor.Background = new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
            }
        }

        private void btnSelectFont_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FontDialog fd = new System.Windows.Forms.FontDialog();
            // The picker opens on Arial 16 bold; on cancel SelectFont keeps its earlier value,
            // null if never set.
            fd.Font = new System.Drawing.Font("Arial", 16.0f, System.Drawing.FontStyle.Bold);
            System.Windows.Forms.DialogResult dr = fd.ShowDialog();

            if (dr == System.Windows.Forms.DialogResult.OK)
		    { 
                 SelectFont = fd.Font; 
            }
        }
    }
}
