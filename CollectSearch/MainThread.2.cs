/*
 * Hands out a WPF Dispatcher chosen by a mode flag. Unit-test mode returns the calling thread's
 * dispatcher on each read, normal mode returns one fixed dispatcher held by a nested class, and
 * other modes give null.
 */
using System;

namespace CollectSearch
{
  using System.Windows.Threading;

  public class MainThread
  {
    
    private static System.Windows.Threading.Dispatcher _instance = null;

    private static MainThreadMode _mode;

    private MainThread()
    {
    }

    private class Nested
    {
      /// <summary>
      /// Captures the dispatcher of whichever thread triggers this class's static initialization,
      /// and keeps it from then on.
      /// </summary>
      private static System.Windows.Threading.Dispatcher _instance = Dispatcher.CurrentDispatcher;

      internal static System.Windows.Threading.Dispatcher Instance
      {
        get
        {
          return _instance;
        }
      }
    }
    

    public static bool IsInitialized { get; private set; }

    public static System.Windows.Threading.Dispatcher Instance
    {
      get
      {
        if(Mode == MainThreadMode.UnitTest)
          return Dispatcher.CurrentDispatcher;

        switch(Mode)
        {
          case MainThreadMode.Normal:
            return Nested.Instance;
        }
        return null;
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
        // Setting the current value again does nothing, even after initialization; only one change
        // to a different value is allowed.
        if(_mode == value)
          return;

        if(IsInitialized)
          throw new InvalidOperationException("Mode can only be set before Instance has been Initialized.");

        _mode = value;
        IsInitialized = true;
      }
    }
  }
}
