// Stand-in for Caliburn.Micro (not served by any registry reachable here).
// Only the members NetLinkTool calls, written from its callers: bootstrapper start-up,
// view location, view-model binding, property change notification and Message.Attach actions.
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.caliburnproject.org", "Caliburn.Micro")]

namespace Caliburn.Micro
{
    /// <summary>
    /// Hooks the application's Startup to OnStartup.
    /// </summary>
    public class BootstrapperBase
    {
        private readonly bool useApplication;
        private bool isInitialized;

        protected BootstrapperBase(bool useApplication)
        {
            this.useApplication = useApplication;
        }

        /// <summary>
        /// Hooks Startup once, however often it is called.
        /// </summary>
        public void Initialize()
        {
            if (isInitialized)
            {
                return;
            }
            isInitialized = true;
            if (useApplication)
            {
                Application.Current.Startup += OnStartup;
            }
        }

        protected virtual void OnStartup(object sender, StartupEventArgs e)
        {
        }
    }

    /// <summary>
    /// Finds the view type of a view model.
    /// </summary>
    public static class ViewLocator
    {
        /// <summary>
        /// Default: Foo.ViewModels.BarViewModel -> Foo.Views.BarView in the model's assembly.
        /// </summary>
        public static Func<Type, DependencyObject, object, Type> LocateTypeForModelType = (modelType, displayLocation, context) =>
        {
            string name = Regex.Replace(modelType.FullName, @"ViewModel(s?)(?=\.|$)", "View$1");
            return modelType.Assembly.GetType(name);
        };
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ViewAttribute : Attribute
    {
        public ViewAttribute(Type viewType)
        {
            ViewType = viewType;
        }

        public Type ViewType { get; }

        public object Context { get; set; }
    }

    public static class ViewModelBinder
    {
        /// <summary>
        /// Makes the view model the view's DataContext.
        /// </summary>
        public static void Bind(object viewModel, DependencyObject view, object context)
        {
            if (view is FrameworkElement element)
            {
                element.DataContext = viewModel;
            }
        }
    }

    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }

    public class Screen : PropertyChangedBase
    {
    }

    /// <summary>
    /// cal:Message.Attach="[Event X] = [Action Method($source, $eventArgs)]": when event X of the element fires,
    /// calls Method on the element's DataContext with the element for $source and the event's arguments for $eventArgs.
    /// </summary>
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        public static string GetAttach(DependencyObject d)
        {
            return (string)d.GetValue(AttachProperty);
        }

        public static void SetAttach(DependencyObject d, string value)
        {
            d.SetValue(AttachProperty, value);
        }

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            foreach (Match m in Regex.Matches((string)e.NewValue ?? "", @"\[Event\s+(\w+)\]\s*=\s*\[Action\s+(\w+)\(([^)]*)\)\]"))
            {
                EventInfo evt = d.GetType().GetEvent(m.Groups[1].Value);
                var action = new ActionMessage(d, m.Groups[2].Value, m.Groups[3].Value.Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToArray());
                evt.AddEventHandler(d, Delegate.CreateDelegate(evt.EventHandlerType, action, typeof(ActionMessage).GetMethod(nameof(ActionMessage.Invoke))));
            }
        }

        private class ActionMessage
        {
            private readonly DependencyObject source;
            private readonly string methodName;
            private readonly string[] parameters;

            public ActionMessage(DependencyObject source, string methodName, string[] parameters)
            {
                this.source = source;
                this.methodName = methodName;
                this.parameters = parameters;
            }

            public void Invoke(object sender, EventArgs e)
            {
                object target = (source as FrameworkElement)?.DataContext;
                if (target == null)
                {
                    return;
                }
                object[] args = parameters.Select(p => p == "$source" ? source : p == "$eventArgs" ? (object)e : p).ToArray();
                target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
            }
        }
    }
}
