// Stand-in for MvvmFoundation.Wpf (the MVVM helper library): the messenger, command, property observer and observable
// base the program uses. Colleagues are held weakly, as the library does: a colleague nothing else holds drops out.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;

namespace MvvmFoundation.Wpf
{
    /// <summary>
    /// Calls back every colleague registered under a message name. A colleague is held weakly: once nothing else
    /// holds it, it drops out of the registry.
    /// </summary>
    public class Messenger
    {
        private class WeakAction
        {
            private readonly WeakReference _target;
            private readonly MethodInfo _method;

            public WeakAction(Delegate callback)
            {
                _target = callback.Target == null ? null : new WeakReference(callback.Target);
                _method = callback.Method;
            }

            public bool IsAlive
            {
                get { return _target == null || _target.IsAlive; }
            }

            public bool Is(Delegate callback)
            {
                return _method == callback.Method && (_target == null ? callback.Target == null : _target.Target == callback.Target);
            }

            public void Invoke(object parameter)
            {
                object target = _target == null ? null : _target.Target;
                if (_target != null && target == null)
                {
                    return;
                }
                _method.Invoke(target, _method.GetParameters().Length == 0 ? null : new object[] { parameter });
            }
        }

        private readonly Dictionary<string, List<WeakAction>> _registry = new Dictionary<string, List<WeakAction>>();

        public void Register(string message, Action callback)
        {
            Add(message, callback);
        }

        public void Register<T>(string message, Action<T> callback)
        {
            Add(message, callback);
        }

        public void UnRegister<T>(string message, Action<T> callback)
        {
            lock (_registry)
            {
                List<WeakAction> actions;
                if (_registry.TryGetValue(message, out actions))
                {
                    actions.RemoveAll(action => action.Is(callback));
                }
                Prune();
            }
        }

        public bool HasRegister(string message)
        {
            lock (_registry)
            {
                Prune();
                return _registry.ContainsKey(message);
            }
        }

        /// <summary>The number of message names with a live registration.</summary>
        public int RegistryCount()
        {
            lock (_registry)
            {
                Prune();
                return _registry.Count;
            }
        }

        public void NotifyColleagues(string message)
        {
            NotifyColleagues(message, null);
        }

        public void NotifyColleagues(string message, object parameter)
        {
            List<WeakAction> actions;
            lock (_registry)
            {
                Prune();
                if (!_registry.TryGetValue(message, out actions))
                {
                    return;
                }
                actions = new List<WeakAction>(actions);
            }
            foreach (WeakAction action in actions)
            {
                try
                {
                    action.Invoke(parameter);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        /// <summary>
        /// Any message name but null is accepted, including an empty one; null fails in the
        /// dictionary, and a null callback fails in WeakAction. MvvmFoundation's Messenger instead
        /// throws ArgumentException for a null or empty message and ArgumentNullException for a
        /// null callback.
        /// </summary>
        private void Add(string message, Delegate callback)
        {
            lock (_registry)
            {
                List<WeakAction> actions;
                if (!_registry.TryGetValue(message, out actions))
                {
                    actions = new List<WeakAction>();
                    _registry.Add(message, actions);
                }
                actions.Add(new WeakAction(callback));
            }
        }

        private void Prune()
        {
            List<string> empty = new List<string>();
            foreach (KeyValuePair<string, List<WeakAction>> entry in _registry)
            {
                entry.Value.RemoveAll(action => !action.IsAlive);
                if (entry.Value.Count == 0)
                {
                    empty.Add(entry.Key);
                }
            }
            foreach (string message in empty)
            {
                _registry.Remove(message);
            }
        }
    }

    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        /// <summary>
        /// A null execute is stored without a check and fails only when Execute runs, whereas
        /// MvvmFoundation's RelayCommand throws ArgumentNullException here.
        /// </summary>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    /// <summary>Calls a handler when the named property of the source raises PropertyChanged.</summary>
    public class PropertyObserver<TPropertySource> where TPropertySource : INotifyPropertyChanged
    {
        private readonly TPropertySource _source;
        private readonly Dictionary<string, Action<TPropertySource>> _handlers = new Dictionary<string, Action<TPropertySource>>();

        /// <summary>
        /// The observer subscribes to PropertyChanged directly, so the source keeps it alive, and a
        /// null source fails with NullReferenceException. MvvmFoundation's observer holds the
        /// source weakly, listens through PropertyChangedEventManager and throws
        /// ArgumentNullException for a null source.
        /// </summary>
        public PropertyObserver(TPropertySource propertySource)
        {
            _source = propertySource;
            ((INotifyPropertyChanged)propertySource).PropertyChanged += OnPropertyChanged;
        }

        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            Expression body = expression.Body;
            if (body is UnaryExpression)
            {
                body = ((UnaryExpression)body).Operand;
            }
            _handlers[((MemberExpression)body).Member.Name] = handler;
            return this;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (KeyValuePair<string, Action<TPropertySource>> pair in new List<KeyValuePair<string, Action<TPropertySource>>>(_handlers))
            {
                if (string.IsNullOrEmpty(e.PropertyName) || pair.Key == e.PropertyName)
                {
                    pair.Value(_source);
                }
            }
        }
    }

    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
