/*
 * Defines an Application subclass whose constructor adds no behaviour.
 */
using System.Windows;

namespace UserControls
{
    public class App : Application
    {
        public App()
        {
        }
    }
}
