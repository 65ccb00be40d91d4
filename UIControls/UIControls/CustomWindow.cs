/*
 * Provides a WPF window base whose caption style is set from three boolean settings when the
 * window loads. The Loaded handler registered in the constructor reads the computed _menuFlags
 * value and passes it, with the native window handle, to WindowsAPI.SetWindowCaptionStyle. The
 * HasMinimizeBox, HasMaximizeBox and HasSystemMenu setters only store values, so they must be set
 * before Loaded fires to take part in that call.
 */
using System.Windows;
using System.Windows.Interop;

namespace UIControls {
    public class CustomWindow : System.Windows.Window
    {
        private bool _canMinimize;
        private bool _canMaximize;
        private bool _hasSystemMenu;

        public CustomWindow()
        {
            Loaded += delegate {
                UpdateWindowFlags(_menuFlags);
            };
        }
        /// <summary>
        /// Displays the minimized button if true
        /// </summary>
        public bool HasMinimizeBox
        {
            get { return _canMinimize;  }
            set { _canMinimize = value; }
        }

        public bool HasMaximizeBox
        {
            get { return _canMaximize; }
            set { _canMaximize = value; }
        }

        public bool HasSystemMenu
        {
            get { return _hasSystemMenu; }
            set { _hasSystemMenu = value; }
        }

        /// <summary>
        /// Builds an inverted bit mask for the caption style. If the system menu is off, the result
        /// is ~0x80000 and both box settings are ignored. Otherwise each disallowed box clears its
        /// bit. For example, with both boxes disallowed the result is ~0x20000 &amp; ~0x10000 =
        /// ~0x30000. With everything allowed the result stays 0.
        /// </summary>
        private int _menuFlags
        {
            get {
                int result = 0;
                int mask = 0;
                mask = 0x80000;        // hide icon
                mask = ~mask;
                if (!_hasSystemMenu) {
                    if (result == 0) {
                        result = mask;
                    } else {
                        result &= mask;
                    }
                } else {
                    mask = 0x20000;        // Hide minimize box
                    mask = ~mask;
                    if (!_canMinimize) {
                        if (result == 0) {
                            result = mask;
                        } else {
                            result &= mask;
                        }
                    }
                    mask = 0x10000;        // Hide maximize box
                    mask = ~mask;
                    if (!_canMaximize) {
                        if (result == 0) {
                            result = mask;
                        } else {
                            result &= mask;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// The IsLoaded check keeps the call from running before WPF has created the native window,
        /// when WindowInteropHelper.Handle would still be zero.
        /// </summary>
        private void UpdateWindowFlags(int flags)
        {
            if (IsLoaded)
                WindowsAPI.SetWindowCaptionStyle(new WindowInteropHelper(this).Handle, flags);
        }
    }
}
