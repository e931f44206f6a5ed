// Stand-in for the DevExpress WPF suite (not DevExpress code): XAML behaviors (Interaction.Behaviors,
// EventToCommand) and the services that do their work with plain WPF. A service placed in
// Interaction.Behaviors registers itself in the view model (ViewModelBase) that is its element's DataContext.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Mvvm.UI.Interactivity;
using Expression = System.Linq.Expressions.Expression;

namespace DevExpress.Mvvm.UI.Interactivity
{
    // A Freezable, so that bindings inside Interaction.Behaviors see the element's DataContext and names.
    public abstract class Behavior : Freezable
    {
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = associatedObject;
            OnAttached();
        }

        internal void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private DependencyObject owner;

        public BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += (s, e) =>
            {
                foreach (Behavior behavior in e.OldItems ?? Array.Empty<Behavior>())
                {
                    behavior.Detach();
                }
                foreach (Behavior behavior in e.NewItems ?? Array.Empty<Behavior>())
                {
                    if (owner != null)
                    {
                        behavior.Attach(owner);
                    }
                }
            };
        }

        internal void Attach(DependencyObject associatedObject)
        {
            owner = associatedObject;
            foreach (var behavior in this)
            {
                behavior.Attach(owner);
            }
        }

        protected override Freezable CreateInstanceCore() => new BehaviorCollection();
    }

    public static class Interaction
    {
        // Registered under another name, so XAML goes through GetBehaviors and fills the collection.
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject element)
        {
            var behaviors = (BehaviorCollection)element.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                element.SetValue(BehaviorsProperty, behaviors);
                behaviors.Attach(element);
            }
            return behaviors;
        }
    }
}

namespace DevExpress.Mvvm.UI
{
    public abstract class ServiceBase : Behavior
    {
        private ISupportServices registeredIn;

        protected FrameworkElement Element => AssociatedObject as FrameworkElement;

        // The window of the element, else the active window, else the main window.
        protected Window OwnerWindow
        {
            get
            {
                var window = Element != null ? Window.GetWindow(Element) : null;
                window ??= Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
                return window != null && window.IsLoaded ? window : null;
            }
        }

        protected Dispatcher UIDispatcher => Application.Current?.Dispatcher ?? Dispatcher;

        protected override void OnAttached()
        {
            if (Element != null)
            {
                Element.DataContextChanged += OnDataContextChanged;
                Register(Element.DataContext);
            }
        }

        protected override void OnDetaching()
        {
            if (Element != null)
            {
                Element.DataContextChanged -= OnDataContextChanged;
            }
            Register(null);
        }

        // Shows a Microsoft.Win32 dialog (on the UI thread) over the owner window.
        protected bool ShowCommonDialog(Microsoft.Win32.CommonDialog dialog)
        {
            return UIDispatcher.Invoke(() => OwnerWindow is Window owner ? dialog.ShowDialog(owner) : dialog.ShowDialog()) == true;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) => Register(e.NewValue);

        private void Register(object dataContext)
        {
            registeredIn?.ServiceContainer.UnregisterService(this);
            registeredIn = dataContext as ISupportServices;
            registeredIn?.ServiceContainer.RegisterService(this);
        }
    }

    // Finds a view by its class name, in the entry assembly first, then in every loaded assembly.
    public class ViewLocator
    {
        private readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

        public static ViewLocator Default { get; } = new ViewLocator();

        public Type ResolveViewType(string viewName)
        {
            lock (cache)
            {
                if (!cache.TryGetValue(viewName, out var type))
                {
                    var entry = System.Reflection.Assembly.GetEntryAssembly();
                    var assemblies = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == entry ? 0 : 1);
                    type = assemblies.SelectMany(GetTypes).FirstOrDefault(t => (t.Name == viewName || t.FullName == viewName)
                        && typeof(FrameworkElement).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null);
                    cache[viewName] = type;
                }
                return type;
            }
        }

        // A missing view shows as a text saying so.
        public object ResolveView(string viewName)
        {
            var type = viewName == null ? null : ResolveViewType(viewName);
            return type != null ? Activator.CreateInstance(type) : new TextBlock { Text = $"View \"{viewName}\" not found", Margin = new Thickness(8) };
        }

        private static IEnumerable<Type> GetTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }

    public class DispatcherService : ServiceBase, IDispatcherService
    {
        public void Invoke(Action action) => UIDispatcher.Invoke(action);

        public Task BeginInvoke(Action action) => UIDispatcher.InvokeAsync(action).Task;
    }

    // Shows the views in the ContentControl it is attached to.
    public class NavigationService : ServiceBase, INavigationService
    {
        public object Current { get; private set; }

        /// <summary>
        /// In this stub, param, parentViewModel and saveToJournal are ignored and nothing is kept
        /// for going back. DevExpress's navigation services hand param and the parent view model to
        /// the new view model, and they record the page in a journal when saveToJournal is true.
        /// </summary>
        public void Navigate(string viewType, object viewModel, object param, object parentViewModel, bool saveToJournal)
        {
            UIDispatcher.Invoke(() =>
            {
                var view = ViewLocator.Default.ResolveView(viewType);
                if (viewModel != null && view is FrameworkElement element)
                {
                    element.DataContext = viewModel;
                }
                if (AssociatedObject is ContentControl host)
                {
                    host.Content = view;
                }
                Current = viewModel ?? (view as FrameworkElement)?.DataContext;
            });
        }
    }

    internal sealed class FileInfoWrapper(string fileName) : IFileInfo
    {
        public string DirectoryName { get; } = System.IO.Path.GetDirectoryName(fileName);
        public string Name { get; } = System.IO.Path.GetFileName(fileName);
    }

    public class SaveFileDialogService : ServiceBase, ISaveFileDialogService
    {
        public string Filter { get; set; }
        public int FilterIndex { get; set; } = 1;
        public string DefaultExt { get; set; }
        public string DefaultFileName { get; set; }
        public string InitialDirectory { get; set; }
        public bool RestoreDirectory { get; set; }
        public IFileInfo File { get; private set; }

        public bool ShowDialog()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = Filter ?? string.Empty,
                FilterIndex = FilterIndex,
                DefaultExt = DefaultExt ?? string.Empty,
                FileName = DefaultFileName ?? string.Empty,
                InitialDirectory = InitialDirectory ?? string.Empty,
                RestoreDirectory = RestoreDirectory
            };
            if (!ShowCommonDialog(dialog))
            {
                return false;
            }
            File = new FileInfoWrapper(dialog.FileName);
            FilterIndex = dialog.FilterIndex;
            return true;
        }
    }

    public class OpenFileDialogService : ServiceBase, IOpenFileDialogService
    {
        public string Filter { get; set; }
        public int FilterIndex { get; set; } = 1;
        public string InitialDirectory { get; set; }
        public bool RestoreDirectory { get; set; }
        public IEnumerable<IFileInfo> Files { get; private set; } = Array.Empty<IFileInfo>();

        public bool ShowDialog()
        {
            // Multiselect stays at the dialog's false default, so Files holds at most one entry.
            // DevExpress's OpenFileDialogService has a Multiselect property that lets the user
            // pick several files.
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = Filter ?? string.Empty,
                FilterIndex = FilterIndex,
                InitialDirectory = InitialDirectory ?? string.Empty,
                RestoreDirectory = RestoreDirectory
            };
            if (!ShowCommonDialog(dialog))
            {
                return false;
            }
            Files = dialog.FileNames.Select(f => (IFileInfo)new FileInfoWrapper(f)).ToArray();
            FilterIndex = dialog.FilterIndex;
            return true;
        }
    }

    public class FolderBrowserDialogService : ServiceBase, IFolderBrowserDialogService
    {
        public string ResultPath { get; private set; }

        public bool ShowDialog()
        {
            var dialog = new Microsoft.Win32.OpenFolderDialog();
            if (!ShowCommonDialog(dialog))
            {
                return false;
            }
            ResultPath = dialog.FolderName;
            return true;
        }
    }

    // Closes the dialog window that holds the element.
    public class CurrentDialogService : ServiceBase, ICurrentDialogService
    {
        public void Close(UICommand dialogResult)
        {
            UIDispatcher.Invoke(() =>
            {
                var window = Element != null ? Window.GetWindow(Element) : null;
                if (window != null)
                {
                    DevExpress.Xpf.Core.DialogService.SetResult(window, dialogResult);
                    window.Close();
                }
            });
        }
    }

    // Runs Command when the element raises the event EventName; the parameter is the event args
    // (PassEventArgsToCommand) or CommandParameter. With a DispatcherPriority the command runs later through the
    // dispatcher (e.g. after the bindings of the raising change have updated their sources).
    public class EventToCommand : Behavior
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(EventToCommand));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(EventToCommand));

        private System.Reflection.EventInfo eventInfo;
        private Delegate handler;

        public string EventName { get; set; }
        public bool PassEventArgsToCommand { get; set; }
        public DispatcherPriority? DispatcherPriority { get; set; }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        protected override void OnAttached()
        {
            eventInfo = AssociatedObject.GetType().GetEvent(EventName ?? "Loaded")
                ?? throw new InvalidOperationException($"{AssociatedObject.GetType().Name} has no event {EventName}");
            var parameters = eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            Action<object> onEvent = OnEvent;
            var body = Expression.Invoke(Expression.Constant(onEvent), Expression.Convert(parameters.Last(), typeof(object)));
            handler = Expression.Lambda(eventInfo.EventHandlerType, body, parameters).Compile();
            eventInfo.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            eventInfo?.RemoveEventHandler(AssociatedObject, handler);
        }

        private void OnEvent(object eventArgs)
        {
            var parameter = PassEventArgsToCommand ? eventArgs : CommandParameter;
            if (DispatcherPriority is DispatcherPriority priority)
            {
                Dispatcher.InvokeAsync(() => Run(parameter), priority);
                return;
            }
            Run(parameter);
        }

        private void Run(object parameter)
        {
            if (Command != null && Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
        }
    }
}
