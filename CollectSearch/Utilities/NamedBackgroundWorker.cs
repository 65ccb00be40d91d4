using System.ComponentModel;

namespace Utilities
{
    /// <summary>
    /// The worker type MyBackgroundWorker creates and tracks.
    /// </summary>
    public class NamedBackgroundWorker : BackgroundWorker
    {
    }
}
