/*
 * Supplies a process-wide Dispatcher chosen by Mode: in UnitTest mode, the calling thread's own
 * dispatcher; in Application mode, one dispatcher captured once and then shared.
 */
using System.Windows.Threading;

namespace CollectSearch
{
    public class MainThread
    {
        private static MainThreadMode _mode;
        private class Nested
        {
            internal static Dispatcher Instance
            {
                get { return _instance; }
            }

            /// <summary>
            /// Captured when Nested is first initialized, so the thread that triggers that
            /// initialization fixes the Application-mode dispatcher for good.
            /// </summary>
            private static Dispatcher _instance = Dispatcher.CurrentDispatcher;
        }

        private static Dispatcher _instance = null;

        private MainThread()
        {
        }

        public static bool IsInitialized
        {
            get;
            private set;
        }

        public static Dispatcher Instance
        {
            get
            {
                if (Mode == MainThreadMode.UnitTest)
                {
                    return Dispatcher.CurrentDispatcher;
                }
                else if (Mode == MainThreadMode.Application)
                {
                    return Nested.Instance;
                }
                else
                {
                    // Any other mode yields null.
                    return null;
                }
            }
        }

        public static MainThreadMode Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                // Setting the current value again does nothing; the first real change locks Mode,
                // and any later change throws.
                if (_mode == value)
                {
                    return;
                }

                if (IsInitialized)
                {
                    throw new System.InvalidOperationException("Mode can only be set before Instance has been Initialized.");
                }

                _mode = value;

                IsInitialized = true;
            }
        }
    }
}
