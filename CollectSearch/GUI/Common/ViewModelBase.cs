/*
 * Tracks background workers in a locked list, sends property-change notices on the main thread's
 * dispatcher, keeps one validation message per property, and logs exceptions sent through its own
 * messenger. CreateBackgroundWorker counts a worker as soon as it is created, and the worker's
 * completion handler removes it after the caller's handler has run. Every add or remove raises
 * notices for RunningBackgroundWorkers and Processing. Cancelling only requests a stop, so a
 * worker leaves the list only when it completes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using MvvmFoundation.Wpf;
using Utilities.Global;

namespace CollectSearch.GUI.Common
{
    public abstract class ViewModelBase : ObservableObject
    {
        /// <summary>
        /// The constructor registers LogException under this key, so an Exception sent on this
        /// instance's Messenger with this key gets logged.
        /// </summary>
        public const string MSG_ERROR = "ViewModel Error Raised";

        public const string MSG_FRIENDLY = "ViewModel Friendly Message Raised";

        public const string MSG_BOX = "ViewModel MessageBox Raised";

        #region Fields

        /// <summary>
        /// Read and changed from the UI thread and from completion handlers, so the counting, add,
        /// remove and cancel code all lock on the list itself.
        /// </summary>
        private List<BackgroundWorker> _backgroundWorkers = new List<BackgroundWorker>();

        public EventHandler<ProcessingEventArgs> DialogProcessingEvent;

        /// <summary>
        /// Keyed by property name with one message each, so setting a name again replaces its
        /// message.
        /// </summary>
        protected Dictionary<string, string> _errors = new Dictionary<string, string>();
        #endregion

        #region Properties

        public Messenger Messenger { get; set; }

        protected Dispatcher CurrentDispatcher { get; set; }
        #endregion

        #region Constructor

        public ViewModelBase()
        {
            // Captured once: QueueOnOwnerThread posts to it, and NotifyPropertyChanged compares
            // the calling thread's dispatcher against MainThread.Instance.
            CurrentDispatcher = MainThread.Instance;

            this.Messenger = new Messenger();

            //应用已存在的方法LogException默认关联"ViewModel Error Raised" 消息
            Messenger.Register<Exception>(MSG_ERROR, this.LogException);
        }
        #endregion

        protected void QueueOnOwnerThread(Action action)
        {
            // BeginInvoke posts the action and returns at once, so the caller does not wait for
            // the action to run on the dispatcher thread.
            this.CurrentDispatcher.BeginInvoke(new ThreadStart(() => action()));
        }

        public int RunningBackgroundWorkers
        {
            get
            {
                int count;

                lock (_backgroundWorkers)
                    count = this._backgroundWorkers.Count;
                return count;
            }
        }

        public bool Processing
        {
            // For example, two created workers give a count of 2 and Processing is true; once both
            // completion handlers have run the count is 0.
            get { return RunningBackgroundWorkers > 0; }
        }

        public void SetBackgroundWorkerFinished(BackgroundWorker backgroundWorker)
        {
            // A worker that its completion handler has already removed is ignored here.
            bool removed;
            lock (_backgroundWorkers)
                removed = _backgroundWorkers.Remove(backgroundWorker);
            if (removed)
            {
                NotifyPropertyChanged("RunningBackgroundWorkers");
                NotifyPropertyChanged("Processing");
            }
        }

        protected BackgroundWorker CreateBackgroundWorker(bool allowCancellation, DoWorkEventHandler doWorkEventHandler, RunWorkerCompletedEventHandler runWorkerCompletedEventHandler)
        {
            var worker = new BackgroundWorker
            {
                WorkerSupportsCancellation = allowCancellation
            };
            worker.DoWork += doWorkEventHandler;
            // The caller's handler runs before the removal, so Processing still counts this worker
            // while that handler runs.
            worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs e)
            {
                if (runWorkerCompletedEventHandler != null)
                {
                    runWorkerCompletedEventHandler(s, e);
                }

                var backgroundWorker = s as BackgroundWorker;
                if (backgroundWorker != null)
                {
                    this.RemoveBackgroundWorker(backgroundWorker);
                }
            };
            // The worker is counted from here, before the caller starts it with RunWorkerAsync.
            this.AddBackgroundWorker(worker);
            return worker;
        }       

        protected void CancelAllProcesses()
        {
            // CancelAsync only sets CancellationPending, which the DoWork handler must check, and
            // the worker stays in the list until it completes.
            lock (_backgroundWorkers)
                foreach (var worker in _backgroundWorkers)
                {
                    if (worker.WorkerSupportsCancellation)
                    {
                        worker.CancelAsync();
                    }
                }

            // Because cancelling removes nothing, this fires only when no worker was in the list;
            // with one worker running it does not fire here.
            if (!Processing && this.DialogProcessingEvent != null)
            {
                this.DialogProcessingEvent(this, new ProcessingEventArgs(string.Empty, 0, true, true));
            }
        }

        protected void CancelProcess(BackgroundWorker worker)
        {
            // Skips workers this instance did not create, and skips workers without cancellation
            // support, where CancelAsync would throw InvalidOperationException.
            lock (_backgroundWorkers)
                if (_backgroundWorkers.Contains(worker))
                {
                    if (worker.WorkerSupportsCancellation)
                    {
                        worker.CancelAsync();
                    }
                }
        }

        private void AddBackgroundWorker(BackgroundWorker backgroundWorker)
        {
            lock (_backgroundWorkers)
                _backgroundWorkers.Add(backgroundWorker);

            // Raised after the lock is released, and from a non-main thread they are queued to the
            // dispatcher.
            NotifyPropertyChanged("RunningBackgroundWorkers");
            NotifyPropertyChanged("Processing");
        }

        private void RemoveBackgroundWorker(BackgroundWorker backgroundWorker)
        {
            lock (_backgroundWorkers)
            {
                _backgroundWorkers.Remove(backgroundWorker);
                backgroundWorker = null;
            }

            NotifyPropertyChanged("RunningBackgroundWorkers");
            NotifyPropertyChanged("Processing");
        }

        protected virtual void NotifyPropertyChanged(string info)
        {
            // Raised through the base class's RaisePropertyChanged, on the event that bindings and
            // property observers subscribe to. Off the main thread the notice is posted and raised
            // later. For example, SetError called from DoWork posts its HasErrors notice. On the
            // main thread it is raised synchronously.
            if (Dispatcher.CurrentDispatcher != MainThread.Instance)
            {
                Action action = () => RaisePropertyChanged(info);
                this.QueueOnOwnerThread(action);
                return;
            }
            else
            {
                // A FormatException from a handler is swallowed here, while other exceptions
                // propagate.
                try
                {
                    RaisePropertyChanged(info);
                }
                catch (FormatException)
                {

                }
            }
        }

        protected void OnModelResetEvent()
        {
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        public string Error
        {
            get
            {
                // Each message is followed by a space and a newline, so errors "A" and "B" give "A
                // \nB \n", and no errors give an empty string.
                StringBuilder sb = new StringBuilder();

                foreach (string s in this._errors.Values)
                {
                    sb.AppendFormat("{0} \n", s);
                }

                return sb.ToString();
            }
        }

        protected internal virtual void SetError(string propertyName, string message)
        {
            this.SetError(propertyName, message, false);
        }
        protected internal virtual void SetError(string propertyName, string message, bool notify)
        {
            // HasErrors is always notified, while the property itself is notified only when notify
            // is true, so its bindings re-read.
            _errors[propertyName] = message;
            this.NotifyPropertyChanged("HasErrors");
            if (notify)
                this.NotifyPropertyChanged(propertyName);
        }
        protected internal virtual void RemoveError(string propertyName)
        {
            this.RemoveError(propertyName, false);
        }
        protected internal virtual void RemoveError(string propertyName, bool notify)
        {
            // A name with no error is not an error case, and HasErrors is still notified.
            if (_errors.ContainsKey(propertyName))
                _errors.Remove(propertyName);
            this.NotifyPropertyChanged("HasErrors");
            if (notify)
                this.NotifyPropertyChanged(propertyName);
        }

        public virtual bool HasErrors
        {
            get { return this._errors.Count > 0; }
        }

        public void ClearErrors()
        {
            this.ClearErrors(true);
        }

        public void ClearErrors(bool notify)
        {
            // The keys are copied before Clear empties the dictionary, and each cleared property
            // is then notified. The parameterless overload passes true.
            List<string> propList = null;
            if (notify)
                propList = this._errors.Keys.ToList();
            _errors.Clear();
            this.NotifyPropertyChanged("HasErrors");
            if (propList != null)
                propList.ForEach(p => NotifyPropertyChanged(p));
        }

        /// <summary>
        /// 泛型方法取属性名
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        private string GetPropertyName(Expression<Func<INotifyPropertyChanged, object>> expression)
        {
            var body = expression.Body as UnaryExpression;

            MemberExpression operand;
            if (body != null)
                operand = body.Operand as MemberExpression;
            else
                operand = expression.Body as MemberExpression;

            if (operand != null)
            {
                PropertyInfo propertyInfo = operand.Member as PropertyInfo;
                return propertyInfo.Name;
            }
            return null;
        }

        protected void LogException(Exception ex)
        {
            // Writes through the global logger with a fixed message and attaches the exception.
            Utilities.Global.Global.Logger.Error("Error error logging", ex);
        }
    }
}
