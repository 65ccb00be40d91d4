// Stand-in for Smith.WPF.HtmlEditor (a WPF WYSIWYG HTML editor control): here the HTML is edited as text, and the
// Save and Cancel buttons call the handlers the program sets.
using System.Windows;
using System.Windows.Controls;

namespace Smith.WPF.HtmlEditor
{
    /// <summary>
    /// The EditorType given to HtmlEditor is not used, and HtmlEditorDocument wraps the same
    /// TextBox that ContentHtml reads and writes, so Body and Focus act on the edited HTML text,
    /// while Encoding always answers utf-8.
    /// </summary>
    public enum EditorType
    {
        WebPage,
        Note
    }

    public delegate void SaveMethod();

    public delegate void CancelMethod();

    public class HtmlEditor : UserControl
    {
        private readonly TextBox _source = new TextBox();
        private readonly HtmlEditorDocument _document;

        public HtmlEditor(EditorType type)
        {
            _source.AcceptsReturn = true;
            _source.TextWrapping = TextWrapping.Wrap;
            _source.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            _document = new HtmlEditorDocument(_source);

            Button save = new Button();
            save.Content = "Save";
            save.Click += delegate
            {
                if (SaveHandler != null)
                {
                    SaveHandler();
                }
            };
            Button cancel = new Button();
            cancel.Content = "Cancel";
            cancel.Click += delegate
            {
                if (CancelHandler != null)
                {
                    CancelHandler();
                }
            };
            StackPanel bar = new StackPanel();
            bar.Orientation = Orientation.Horizontal;
            bar.Children.Add(save);
            bar.Children.Add(cancel);
            DockPanel.SetDock(bar, Dock.Top);

            DockPanel panel = new DockPanel();
            panel.Children.Add(bar);
            panel.Children.Add(_source);
            Content = panel;
        }

        public SaveMethod SaveHandler { get; set; }

        public CancelMethod CancelHandler { get; set; }

        public string ContentHtml
        {
            get { return _source.Text; }
            set { _source.Text = value ?? ""; }
        }

        public HtmlEditorDocument Document
        {
            get { return _document; }
        }
    }

    /// <summary>The edited document: its encoding, and focus for the editing area.</summary>
    public class HtmlEditorDocument
    {
        private readonly TextBox _body;

        internal HtmlEditorDocument(TextBox body)
        {
            _body = body;
        }

        public string Encoding
        {
            get { return "utf-8"; }
        }

        public UIElement Body
        {
            get { return _body; }
        }

        public void Focus()
        {
            _body.Focus();
        }
    }
}
