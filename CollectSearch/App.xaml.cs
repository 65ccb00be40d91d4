/*
 * Sets up the WPF application at startup and lets the UI culture be switched later. The
 * constructor registers the resource manager for localization, creates the shared log4net logger,
 * and replaces the thread's culture with the one CultureHelper returns for the current UI culture
 * name. SetCulture changes both culture properties of the calling thread and, when asked, rebuilds
 * the main window so its localized text is loaded again.
 */
using CollectSearch.Properties;
using System;
using System.Windows;
using System.IO.MemoryMappedFiles;
using Westwind.Wpf.Controls;
using System.Reflection;
using System.Threading;
using CollectSearch.Utils;
using System.Globalization;

namespace CollectSearch
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {      
        public App()
        {
            InitializeComponent();

            // initialize localization at startup
            LocalizationSettings.Initialize(this.GetType().Assembly, CollectSearch.Properties.Resources.ResourceManager);
            // Add assemblies to resolution list
            LocalizationSettings.AddAssembly("CollectSearch", this.GetType().Assembly);
            
            // The logger is named after the App type and stored on a shared global, which the
            // dialogs use through Utilities.Global.Global.Logger.
            Utilities.Global.Global.Logger  = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            string culture = Thread.CurrentThread.CurrentUICulture.Name;
            if (culture != null)
            {
                culture = CultureHelper.GetImplementedCulture(culture);
                // Both cultures get the same value so number and date formatting follow the same
                // language as the resource lookup.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }
        }

        /// <summary>
        /// default value for closeAllWindowsReloadMain is false
        /// </summary>
        /// <param name="culture"></param>
        public static void SetCulture(string culture)
        {
            SetCulture(culture, false);
        }
       
        public static void SetCulture(string culture, bool closeAllWindowsReloadMain)
        {
            if (culture == null)
            {
                return;
            }

            // A culture equal to the current UI culture's tag, such as "de-DE" while already in
            // "de-DE", returns before any window is rebuilt, even when closeAllWindowsReloadMain
            // is true.
            if (culture == Thread.CurrentThread.CurrentUICulture.IetfLanguageTag)
            {
                return;
            }

            // An empty string keeps the current culture but still falls through to the reload step
            // below.
            if (!string.IsNullOrEmpty(culture))
            {

                CultureInfo currentCulture = new CultureInfo(culture);

                Thread.CurrentThread.CurrentCulture = currentCulture;
                Thread.CurrentThread.CurrentUICulture = currentCulture;
            }
            
            if(closeAllWindowsReloadMain)
            {
                // The first window in the collection is taken as the main window; its replacement
                // is created by type name through reflection, so that type needs a public
                // parameterless constructor.
                Window currentMainWindow = Application.Current.Windows[0];

                Type mainWindowType = Application.Current.Windows[0].GetType();
                Window newMainWindow = Assembly.GetExecutingAssembly().CreateInstance(mainWindowType.FullName) as Window;
                newMainWindow.Top = currentMainWindow.Top;
                newMainWindow.Left = currentMainWindow.Left;
                newMainWindow.Show();

                // Every window other than the new one is closed, leaving the rebuilt main window
                // at the old position.
                foreach (Window w in Application.Current.Windows)
                {
                    if ((object)newMainWindow != (object)w)
                    {
                        w.Close();
                    }
                }
            }
        }
    
    }
}
