/*
 * An unchanging payload that reports progress of a processing step: a status text, a percentage,
 * whether the work has ended, and a dialog-style result derived from the finished and canceled
 * flags.
 */
using System;

namespace CollectSearch.GUI.Common
{
    public class ProcessingEventArgs : EventArgs
    {
        private readonly string _statusMessage;
        private readonly int _percentComplete;
        private readonly Boolean _finished;
        private readonly bool? _dialogResult;

        public ProcessingEventArgs(string statusMessage, int percentComplete, bool finished, bool canceled)
        {
            _percentComplete = percentComplete;
            _finished = finished;
            // A finished step that was not canceled gives true, and a finished step that was
            // canceled gives false; while finished is false the result is null and canceled is
            // ignored.
            _dialogResult = finished ? ((canceled ? false : true) as bool?) : (null as bool?);
            _statusMessage = statusMessage;
        }

        public bool? DialogResult { get { return _dialogResult; } }
        public Boolean Finished { get { return _finished; } }
        public string StatusMessage { get { return _statusMessage; } }
        public int PercentComplete { get { return _percentComplete; } }
    }
}
