// Stand-in for MvvmFoundation.Wpf (the MVVM helper library): the messenger, command, property observer and observable
// base the program uses. Registrations are held strongly, so every callback fires until it is unregistered.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace MvvmFoundation.Wpf
{
    /// <summary>Calls back every colleague registered under a message name.</summary>
    public class Messenger
    {
        private readonly Dictionary<string, List<KeyValuePair<Delegate, Action<object>>>> _registry =
            new Dictionary<string, List<KeyValuePair<Delegate, Action<object>>>>();

        public void Register(string message, Action callback)
        {
            Add(message, callback, parameter => callback());
        }

        public void Register<T>(string message, Action<T> callback)
        {
            Add(message, callback, parameter => callback((T)parameter));
        }

        public void UnRegister<T>(string message, Action<T> callback)
        {
            lock (_registry)
            {
                List<KeyValuePair<Delegate, Action<object>>> actions;
                if (_registry.TryGetValue(message, out actions))
                {
                    actions.RemoveAll(action => action.Key.Equals(callback));
                    if (actions.Count == 0)
                    {
                        _registry.Remove(message);
                    }
                }
            }
        }

        public bool HasRegister(string message)
        {
            lock (_registry)
            {
                return _registry.ContainsKey(message);
            }
        }

        /// <summary>The number of message names with a registration.</summary>
        public int RegistryCount()
        {
            lock (_registry)
            {
                return _registry.Count;
            }
        }

        public void NotifyColleagues(string message)
        {
            NotifyColleagues(message, null);
        }

        public void NotifyColleagues(string message, object parameter)
        {
            List<KeyValuePair<Delegate, Action<object>>> actions;
            lock (_registry)
            {
                if (!_registry.TryGetValue(message, out actions))
                {
                    return;
                }
                actions = new List<KeyValuePair<Delegate, Action<object>>>(actions);
            }
            foreach (KeyValuePair<Delegate, Action<object>> action in actions)
            {
                action.Value(parameter);
            }
        }

        private void Add(string message, Delegate callback, Action<object> action)
        {
            lock (_registry)
            {
                List<KeyValuePair<Delegate, Action<object>>> actions;
                if (!_registry.TryGetValue(message, out actions))
                {
                    actions = new List<KeyValuePair<Delegate, Action<object>>>();
                    _registry.Add(message, actions);
                }
                actions.Add(new KeyValuePair<Delegate, Action<object>>(callback, action));
            }
        }
    }

    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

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
