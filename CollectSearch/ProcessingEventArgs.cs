/*
 * An immutable progress report for event handlers, holding status text, percent complete, and a
 * finished flag with a dialog result derived from it.
 */
using System;

namespace CollectSearch{

    public class ProcessingEventArgs : EventArgs
    {
        private readonly string _statusMessage;
        private readonly int _percentComplete;
        private readonly bool _finished;
        private readonly bool? _dialogResult;

        public ProcessingEventArgs(string statusMessage,
          int percentComplete,
          bool finished,
          bool canceled)
        {
            _percentComplete = percentComplete;
            _finished = finished;
            // Null while work is still running, so the canceled flag only counts once finished:
            // finished with canceled=true gives false, and finished without a cancel gives true.
            _dialogResult = finished ? !canceled : (bool?)null;
            _statusMessage = statusMessage;
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
        }

        public bool Finished
        {
            get { return _finished; }
        }

        public string StatusMessage
        {
            get { return _statusMessage; }
        }

        public int PercentComplete
        {
            get { return _percentComplete; }
        }
    }
}
