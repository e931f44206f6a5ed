// Stand-in for the DevExpress WPF suite (not DevExpress code): the MVVM core (view-model base classes,
// commands, service container, [Command] and POCO support). Uses no WPF type, so it loads without the WPF runtime.
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DevExpress.Mvvm.DataAnnotations;

namespace DevExpress.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> propertyBag = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T GetValue<T>([CallerMemberName] string propertyName = null)
        {
            lock (propertyBag)
            {
                return propertyBag.TryGetValue(propertyName, out var value) ? (T)value : default;
            }
        }

        protected bool SetValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            return SetValue(value, null, propertyName);
        }

        protected bool SetValue<T>(T value, Action changedCallback, [CallerMemberName] string propertyName = null)
        {
            lock (propertyBag)
            {
                if (propertyBag.TryGetValue(propertyName, out var old) && EqualityComparer<T>.Default.Equals((T)old, value))
                {
                    return false;
                }
                propertyBag[propertyName] = value;
            }
            RaisePropertyChanged(propertyName);
            changedCallback?.Invoke();
            return true;
        }

        protected bool SetValue<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected T GetProperty<T>(Expression<Func<T>> expression)
        {
            return GetValue<T>(GetPropertyName(expression));
        }

        protected bool SetProperty<T>(Expression<Func<T>> expression, T value)
        {
            return SetValue(value, null, GetPropertyName(expression));
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // No names: every property changed (an empty name, as WPF reads it).
        protected void RaisePropertiesChanged(params string[] propertyNames)
        {
            if (propertyNames == null || propertyNames.Length == 0)
            {
                RaisePropertyChanged(string.Empty);
                return;
            }
            foreach (var name in propertyNames)
            {
                RaisePropertyChanged(name);
            }
        }

        private static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            var body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }

    public interface ISupportServices
    {
        ServiceContainer ServiceContainer { get; }
    }

    // Services found by GetService<T>(): first those that views registered on this view model
    // (Interaction.Behaviors in XAML), then ServiceContainer.Default.
    // Each public method marked [Command] appears to bindings as a read-only ICommand property named
    // <Method>Command (or the method name itself when it already ends in "Command").
    public abstract class ViewModelBase : BindableBase, ISupportServices, ICustomTypeDescriptor
    {
        private readonly ServiceContainer serviceContainer = new ServiceContainer();
        private readonly ConcurrentDictionary<string, ICommand> commands = new ConcurrentDictionary<string, ICommand>();
        private static readonly ConcurrentDictionary<Type, PropertyDescriptor[]> commandProperties = new ConcurrentDictionary<Type, PropertyDescriptor[]>();

        ServiceContainer ISupportServices.ServiceContainer => serviceContainer;

        protected T GetService<T>() where T : class
        {
            return serviceContainer.GetService<T>() ?? ServiceContainer.Default.GetService<T>();
        }

        private sealed class CommandPropertyDescriptor : PropertyDescriptor
        {
            private readonly MethodInfo method;

            public CommandPropertyDescriptor(string name, MethodInfo method) : base(name, null)
            {
                this.method = method;
            }

            public override Type ComponentType => method.DeclaringType;
            public override bool IsReadOnly => true;
            public override Type PropertyType => typeof(ICommand);
            public override bool CanResetValue(object component) => false;
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) => throw new NotSupportedException();
            public override bool ShouldSerializeValue(object component) => false;

            public override object GetValue(object component)
            {
                var viewModel = (ViewModelBase)component;
                return viewModel.commands.GetOrAdd(Name, _ => new DelegateCommand<object>(parameter =>
                {
                    var parameters = method.GetParameters();
                    method.Invoke(viewModel, parameters.Length == 0
                        ? null
                        : new[] { CommandParameter.Convert(parameter, parameters[0].ParameterType) });
                }));
            }
        }

        private static PropertyDescriptor[] GetCommandProperties(Type type)
        {
            return commandProperties.GetOrAdd(type, t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.GetCustomAttribute<CommandAttribute>() != null && m.GetParameters().Length <= 1)
                .Select(m => (PropertyDescriptor)new CommandPropertyDescriptor(
                    m.Name.EndsWith("Command", StringComparison.Ordinal) ? m.Name : m.Name + "Command", m))
                .ToArray());
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() => ((ICustomTypeDescriptor)this).GetProperties(null);

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            var properties = TypeDescriptor.GetProperties(this, attributes, true).Cast<PropertyDescriptor>();
            return new PropertyDescriptorCollection(properties.Concat(GetCommandProperties(GetType())).ToArray());
        }

        AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(this, true);
        string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(this, true);
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => TypeDescriptor.GetDefaultProperty(this, true);
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => TypeDescriptor.GetEvents(this, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => this;
    }

    // Registering a service replaces one of the same class; GetService<T> returns the latest that is a T.
    public class ServiceContainer
    {
        private readonly List<object> services = new List<object>();

        public static ServiceContainer Default { get; } = new ServiceContainer();

        public void RegisterService(object service)
        {
            lock (services)
            {
                services.RemoveAll(s => s.GetType() == service.GetType());
                services.Insert(0, service);
            }
        }

        public void UnregisterService(object service)
        {
            lock (services)
            {
                services.Remove(service);
            }
        }

        public T GetService<T>() where T : class
        {
            lock (services)
            {
                return services.OfType<T>().FirstOrDefault();
            }
        }
    }

    internal static class CommandParameter
    {
        public static object Convert(object parameter, Type type)
        {
            if (parameter == null || type.IsInstanceOfType(parameter))
            {
                return parameter ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            }
            var converter = TypeDescriptor.GetConverter(type);
            return parameter is string text && converter.CanConvertFrom(typeof(string))
                ? converter.ConvertFromInvariantString(text)
                : System.Convert.ChangeType(parameter, Nullable.GetUnderlyingType(type) ?? type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public interface ICommand<T> : ICommand
    {
        bool CanExecute(T parameter);
        void Execute(T parameter);
    }

    public interface IAsyncCommand : ICommand
    {
        bool IsExecuting { get; }
        Task ExecuteAsync(object parameter);
    }

    public class DelegateCommand<T> : ICommand<T>
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// In this stub the event is raised only by RaiseCanExecuteChanged, so bound controls
        /// re-query CanExecute only on that call. In WPF, DevExpress's DelegateCommand by default
        /// also relays CommandManager.RequerySuggested.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter) => canExecuteMethod?.Invoke(parameter) ?? true;

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
            {
                executeMethod(parameter);
            }
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        bool ICommand.CanExecute(object parameter) => CanExecute((T)CommandParameter.Convert(parameter, typeof(T)));
        void ICommand.Execute(object parameter) => Execute((T)CommandParameter.Convert(parameter, typeof(T)));
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod = null)
            : base(_ => executeMethod(), canExecuteMethod == null ? null : _ => canExecuteMethod())
        {
        }
    }

    // Does not run twice at once: CanExecute is false while an execution is pending.
    public class AsyncCommand<T> : ICommand<T>, IAsyncCommand
    {
        private readonly Func<T, Task> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public AsyncCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod = null)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool IsExecuting { get; private set; }

        public bool CanExecute(T parameter) => !IsExecuting && (canExecuteMethod?.Invoke(parameter) ?? true);

        public async void Execute(T parameter) => await ExecuteAsync(parameter);

        public async Task ExecuteAsync(T parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }
            IsExecuting = true;
            RaiseCanExecuteChanged();
            try
            {
                await executeMethod(parameter);
            }
            finally
            {
                IsExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        Task IAsyncCommand.ExecuteAsync(object parameter) => ExecuteAsync((T)CommandParameter.Convert(parameter, typeof(T)));
        bool ICommand.CanExecute(object parameter) => CanExecute((T)CommandParameter.Convert(parameter, typeof(T)));
        void ICommand.Execute(object parameter) => Execute((T)CommandParameter.Convert(parameter, typeof(T)));
    }

    public class AsyncCommand : AsyncCommand<object>
    {
        public AsyncCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod = null)
            : base(_ => executeMethod(), canExecuteMethod == null ? null : _ => canExecuteMethod())
        {
        }
    }
}

namespace DevExpress.Mvvm.DataAnnotations
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class POCOViewModelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
    }
}

namespace DevExpress.Mvvm.POCO
{
    public static class ViewModelSource
    {
        // The view models here derive from ViewModelBase, so the instance is used as it is created.
        public static T Create<T>(Expression<Func<T>> constructorExpression)
        {
            // The expression is compiled and run, and the plain T it builds is returned.
            // DevExpress instead creates a runtime-generated subclass of T that adds
            // property-change notification and commands for its methods.
            return constructorExpression.Compile()();
        }
    }
}
