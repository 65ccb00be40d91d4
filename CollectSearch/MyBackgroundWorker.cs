/*
 * Tracks a set of named background workers, using the shared list as the lock, and exposes their
 * count and a Processing flag that are announced through PropertyChanged whenever a worker is
 * added or removed. CreateBackgroundWorker registers each worker at once and wraps the caller's
 * completion handler so the worker unregisters itself after that handler runs. Notices raised off
 * the main dispatcher are queued onto CurrentDispatcher. Cancellation only requests a stop through
 * CancelAsync, and CancelAllProcesses raises DialogProcessingEvent when nothing is left running.
 */
using System.ComponentModel;
using System.Windows.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using Utilities;
namespace CollectSearch
{
    /// <summary>
    /// Summary description for MyBackgroundWorker.
    /// </summary>
    public class MyBackgroundWorker
    {
        public MyBackgroundWorker()
        {
        }

        /// <summary>
        /// Dispatcher that QueueOnOwnerThread posts to; it must be assigned before any notice is
        /// raised from another thread.
        /// </summary>
        protected Dispatcher CurrentDispatcher { get; set; }

        /// <summary>
        /// Always null here; it is the argument handed to every queued action.
        /// </summary>
        object actionParam = null;

        protected void QueueOnOwnerThread(Action<object> action)
        {
            // BeginInvoke returns at once and the action runs later on the dispatcher's thread, so
            // the caller never waits for it.
            CurrentDispatcher.BeginInvoke(new ThreadStart(delegate
            {
                action(actionParam);
            }));
        }
        /// <summary>
        /// Live workers; the list object itself is the lock for counting, adding, removing and
        /// cancellation scans.
        /// </summary>
        List<NamedBackgroundWorker> _backgroundWorkers = new List<NamedBackgroundWorker>();

        public int RunningBackgroundWorkers
        {
            get
            {
                int count;

                // Locking keeps the count from being read while another thread adds or removes a
                // worker.
                Monitor.Enter(_backgroundWorkers);
                try
                {
                    count = _backgroundWorkers.Count;
                }
                finally
                {
                    Monitor.Exit(_backgroundWorkers);
                }

                return count;
            }
        }

        public bool Processing
        {
            get
            {
                // True while at least one worker is registered: a count of 2 gives true, and 0
                // gives false.
                return this.RunningBackgroundWorkers > 0;
            }
        }


        private void AddBackgroundWorker(NamedBackgroundWorker backgroundWorker)
        {
            Monitor.Enter(_backgroundWorkers);
            try
            {
                _backgroundWorkers.Add(backgroundWorker);
            }
            finally
            {
                Monitor.Exit(_backgroundWorkers);
            }
            // Notices are raised after the lock is released, so handlers never run while the list
            // is held.
            NotifyPropertyChanged("RunningBackgroundWorkers");
            NotifyPropertyChanged("Processing");
        }

        private void RemoveBackgroundWorker(NamedBackgroundWorker backgroundWorker)
        {
            Monitor.Enter(_backgroundWorkers);
            try
            {
                _backgroundWorkers.Remove(backgroundWorker);
                backgroundWorker = null;
            }
            finally
            {
                Monitor.Exit(_backgroundWorkers);
            }
            NotifyPropertyChanged("RunningBackgroundWorkers");
            NotifyPropertyChanged("Processing");
        }

        /// <summary>
        /// Removes only workers still registered, so a second call or an unknown worker raises no
        /// extra notices.
        /// </summary>
        public void SetBackgroundWorkerFinished(NamedBackgroundWorker backgroundWorker)
        {
            bool removed;
            Monitor.Enter(_backgroundWorkers);
            try
            {
                removed = _backgroundWorkers.Remove(backgroundWorker);
            }
            finally
            {
                Monitor.Exit(_backgroundWorkers);
            }
            if (removed)
            {
                NotifyPropertyChanged("RunningBackgroundWorkers");
                NotifyPropertyChanged("Processing");
            }
        }

        protected virtual void NotifyPropertyChanged(String info)
        {
            // Copying the handler keeps a subscriber that leaves after the null check from causing
            // a call on null.
            System.ComponentModel.PropertyChangedEventHandler localHandler = PropertyChanged;

            if (localHandler != null)
            {
                // Off the main dispatcher the notice is posted to CurrentDispatcher, and this call
                // returns without raising it directly.
                if (Dispatcher.CurrentDispatcher != MainThread.Instance)
                {
                    QueueOnOwnerThread(delegate
                    {
                        localHandler(this, new PropertyChangedEventArgs(info));
                    });
                    return;

                }
                else
                {
                    // On the direct path a FormatException from a subscriber is swallowed, and
                    // other exceptions propagate.
                    try
                    {
                        localHandler(this, new PropertyChangedEventArgs(info));
                    }catch(FormatException)
                    {
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The worker is registered before it is returned but not started, so Processing is already
        /// true before the caller runs it.
        /// </summary>
        public NamedBackgroundWorker CreateBackgroundWorker(bool allowCancellation, System.ComponentModel.DoWorkEventHandler doWorkEventHandler, System.ComponentModel.RunWorkerCompletedEventHandler runWorkerCompletedEventHandler)
        {
            NamedBackgroundWorker worker = new NamedBackgroundWorker();
            worker.WorkerSupportsCancellation = allowCancellation;
            worker.DoWork += doWorkEventHandler;
            // The caller's handler runs first and the worker is removed afterwards, so inside that
            // handler the worker still counts as running.
            worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs e)
            {
                if (runWorkerCompletedEventHandler != null)
                {
                    runWorkerCompletedEventHandler(s, e);
                }

                NamedBackgroundWorker bw = s as NamedBackgroundWorker;
                if (bw != null)
                {
                    this.RemoveBackgroundWorker(bw);
                }
            };
            AddBackgroundWorker(worker);
            return worker;
        }
        /// <summary>
        /// Raised by CancelAllProcesses only when no worker is registered.
        /// </summary>
        public EventHandler<ProcessingEventArgs> DialogProcessingEvent;
        public void CancelAllProcesses()
        {
            Monitor.Enter(_backgroundWorkers);
            try
            {
                // Workers without cancellation support keep running and stay registered until they
                // complete.
                foreach (BackgroundWorker backgroundWorker in _backgroundWorkers)
                {
                    if (backgroundWorker.WorkerSupportsCancellation)
                    {
                        backgroundWorker.CancelAsync();
                    }
                }
            }
            finally
            {
                Monitor.Exit(_backgroundWorkers);
            }
            // CancelAsync only requests a stop, so any worker still registered keeps Processing
            // true and the event is skipped; it fires only when the list is already empty.
            if (!this.Processing)
            {
                EventHandler<ProcessingEventArgs> handler = this.DialogProcessingEvent;


                if (handler != null)
                {
                    ProcessingEventArgs e = new ProcessingEventArgs(string.Empty, 0, true, true);
                    handler(this, e);
                }

            }
        }



        /// <summary>
        /// Ignores workers that are not registered or do not allow cancellation; the lock keeps the
        /// worker from being removed between the check and the request.
        /// </summary>
        protected void CancelProcess(NamedBackgroundWorker worker)
        {
            Monitor.Enter(_backgroundWorkers);
            try
            {
                if (_backgroundWorkers.Contains(worker) && worker.WorkerSupportsCancellation)
                {
                    worker.CancelAsync();
                }
            }
            finally
            {
                Monitor.Exit(_backgroundWorkers);
            }
        }
    }
}
