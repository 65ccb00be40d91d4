/*
 * Works out which Edit-menu commands apply to a text control and runs the chosen command on
 * whichever element has keyboard focus. The GetTextBoxEditState and GetISupportsEditState
 * overloads fold a control's state into EditState bit flags for enabling menu items. Menu_Click
 * reads the clicked item's header and passes it to the matching DoTextBoxCommand overload. The two
 * halves share no state and are joined only by the header strings and the flags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace CollectSearch
{
    class MenuManager
    {
        public MenuManager()
        {

        }

        private string findControlName;

        public string FindControlName
        {
            get { return findControlName; }
            set { findControlName = value; }
        }

        /// <summary>
        /// Each command has its own bit, so states combine with |. For a read-only TextBox that can
        /// undo and has a selection, the result is 0x01|0x04|0x20|0x80 = 0xA5.
        /// </summary>
        [Flags]
        public enum EditState
        {
            None =      0x00,
            UndoVisible = 0x01,
            RedoVisible = 0x02,
            UndoEnabled = 0x04,
            RedoEnabled = 0x08,
            CutEnabled = 0x10,
            CopyEnabled = 0x20,
            PasteEnabled = 0x40,
            SelectAllEnabled = 0x80,
            DeleteEnabled = 0x100,
            RenameEnabled = 0x200,
            PropertiesEnabled = 0x400,
        }

        /// <summary>
        /// Undo is always reported visible, and a TextBox never gets redo flags here. Copy and
        /// select-all depend only on content, while cut, delete and paste also need the box to be
        /// editable and enabled.
        /// </summary>
        public EditState GetTextBoxEditState(TextBox textbox)
        {
            bool enable = (!textbox.IsReadOnly) && (textbox.IsEnabled);
            bool select = (textbox.SelectionLength > 0);

            EditState editState = EditState.UndoVisible;
            if (textbox.CanUndo)
                editState |= EditState.UndoEnabled;
            if (textbox.Text != "") editState |= EditState.SelectAllEnabled;
            if (select) editState |= EditState.CopyEnabled;
            if (enable)
            {
                if (select)
                {
                    editState |= EditState.CutEnabled;
                    editState |= EditState.DeleteEnabled;
                }

                // Paste is offered only when the clipboard currently holds text.
                if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
                    editState |= EditState.PasteEnabled;
            }

            return editState;
        }

        public EditState GetTextBoxEditState(RichTextBox textbox)
        {
            bool enable = (!textbox.IsReadOnly) && (textbox.IsEnabled);
            // A selection is detected by its text being non-empty rather than by a length.
            bool select = (textbox.Selection.Text != "");
            TextRange documentRange = new TextRange(textbox.Document.ContentStart, textbox.Document.ContentEnd);
            // textEmpty starts true and is never changed, so redo is always visible and paste is
            // offered whenever the box is editable, whatever the clipboard holds.
            bool textEmpty = true;

            EditState editState = EditState.UndoVisible;
            if (textEmpty)
            {
                editState |= EditState.RedoVisible;
                if (textbox.CanRedo)
                    editState |= EditState.RedoEnabled;
            }
            if (textbox.CanUndo)
                editState |= EditState.UndoEnabled;
            if (documentRange.Text != "") editState |= EditState.SelectAllEnabled;
            if (select) 
                editState |= EditState.CopyEnabled;

            if (enable)
            {
                if (select)
                {
                    editState |= EditState.CutEnabled;
                    editState |= EditState.DeleteEnabled;
                }

                // If there is no existing value we're free to paste
                if (textEmpty)
                    editState |= EditState.PasteEnabled;
                else if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
                    editState |= EditState.PasteEnabled;
            }

            return editState;
        }

        public EditState GetISupportsEditState(ISupportsEdit control)
        {
            // Starts from None, so unlike the text box overloads, even undo visibility is left to
            // the control.
            EditState editState = EditState.None;

            if (control.UndoVisible) editState |= EditState.UndoVisible;
            if (control.CanUndo) editState |= EditState.UndoEnabled;

            if (control.RedoVisible) editState |= EditState.RedoVisible;
            if (control.CanRedo) editState |= EditState.RedoEnabled;

            if (control.CanCut) editState |= EditState.CutEnabled;
            if (control.CanCopy) editState |= EditState.CopyEnabled;
            if (control.CanPaste) editState |= EditState.PasteEnabled;
            if (control.CanSelectAll) editState |= EditState.SelectAllEnabled;
            if (control.CanDelete) editState |= EditState.DeleteEnabled;
            if (control.CanShowProperties) editState |= EditState.PropertiesEnabled;

            return editState;
        }


        public ISupportsEdit GetISupportsEditControl(Control ctlFocus)
        {
            // Walks up the Parent chain from the focused control to the nearest ancestor that
            // implements ISupportsEdit, and returns null if there is none. Ancestors that are not
            // Controls, such as layout panels, are passed through on the way.
            DependencyObject current = ctlFocus;
            while (!(current is ISupportsEdit) && (current != null))
            {
                current = LogicalTreeHelper.GetParent(current);
            }

            return (ISupportsEdit)current;
        }

        /// <summary>
        /// Positions of the Edit menu entries, with the dividers counted as entries.
        /// </summary>
        public enum MenuIndex
        {
            Undo = 0,
            Redo = 1,
            Divider1 = 2,
            Cut = 3,
            Copy = 4,
            Paste = 5,
            Divider2 = 6,
            Delete = 7,
            SelectAll = 8,
            Divider3 = 9,
            Properties = 10,
        }

        public void Menu_Click(object sender, EventArgs e)
        {
            // The header text, including its access-key underscore, is the command key that
            // DoTextBoxCommand matches.
            string menuText = ((HeaderedItemsControl)sender).Header.ToString();

            // The command goes to the element that holds keyboard focus, not to the menu item that
            // sent it.
            IInputElement focusedControl = Keyboard.FocusedElement;

            if (focusedControl is TextBox)
                DoTextBoxCommand((TextBox)focusedControl, menuText);
            else if (focusedControl is RichTextBox)
                DoTextBoxCommand((RichTextBox)focusedControl, menuText);
            else
                MessageBox.Show("Please put mouse cursor in the right text box.", "CollectSearch", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        public void Menu_Find(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Unknown headers are ignored. Redo does nothing for a TextBox, and delete clears only
        /// the selection.
        /// </summary>
        public void DoTextBoxCommand(TextBox textbox, string menuIndex)
        {
            switch (menuIndex)
            {
                case "_Undo": textbox.Undo(); break;
                case "_Redo": break;
                case "_Cut": textbox.Cut(); break;
                case "_Copy": textbox.Copy(); break;
                case "_Paste": textbox.Paste(); break;
                case "_Delete": textbox.SelectedText = ""; break;
                case "_Select All": textbox.SelectAll(); break;
            }
        }

        public void DoTextBoxCommand(RichTextBox textbox, string menuIndex)
        {
            switch (menuIndex)
            {
                case "_Undo": textbox.Undo(); break;
                case "_Redo": textbox.Redo(); break;
                case "_Cut": textbox.Cut(); break;
                case "_Copy": textbox.Copy(); break;
                case "_Paste": textbox.Paste(); break;
                case "_Delete":
                    // Delete replaces only the selected content.
                    TextRange documentRange = new TextRange(textbox.Selection.Start, textbox.Selection.End);
                    documentRange.Text = "";
                    break;
                case "_Select All": textbox.SelectAll(); break;
            }
        }
    }
}
