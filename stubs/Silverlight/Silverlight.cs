// Stand-in for the Silverlight 2 runtime, the host program that loads the clock: only the members
// that the clock calls, so that it runs as a plain .NET program. Nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }
        public SilverlightHost Host { get; private set; }
        public UserControl RootVisual { get; set; }
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
        }

        protected void InitializeComponent()
        {
            XamlLoader.Load(this, new Dictionary<string, object>(), new Dictionary<string, object>());
        }

        /// <summary>
        /// The plug-in's part: the application is started from the address that served it, then
        /// the root visual is loaded.
        /// </summary>
        public void Start(Uri source)
        {
            Host.Source = source;
            if (Startup != null)
                Startup(this, new StartupEventArgs());
            RootVisual.RaiseLoaded();
        }
    }

    public class StartupEventArgs : EventArgs { }
    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }
    public class RoutedEventArgs : EventArgs { }

    /// <summary>
    /// Does for a component what Silverlight's generated InitializeComponent does with its XAML:
    /// the root's event attributes are joined to the component's methods, and each element of a
    /// known type is created and kept under its x:Key and x:Name. The rest is passed over.
    /// </summary>
    static class XamlLoader
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static void Load(object component, Dictionary<string, object> resources, Dictionary<string, object> names)
        {
            Type type = component.GetType();
            XElement root = XElement.Load(type.Assembly.GetManifestResourceStream(type.FullName + ".xaml"));
            foreach (XAttribute attribute in root.Attributes())
            {
                EventInfo e = type.GetEvent(attribute.Name.LocalName);
                if (e != null)
                    e.AddEventHandler(component, Delegate.CreateDelegate(e.EventHandlerType, component, attribute.Value));
            }
            foreach (XElement element in root.Descendants())
            {
                string ns = element.Name.NamespaceName;
                Type elementType = ns.StartsWith("clr-namespace:")
                    ? type.Assembly.GetType(ns.Substring(14).Split(';')[0] + "." + element.Name.LocalName)
                    : typeof(XamlLoader).Assembly.GetExportedTypes().FirstOrDefault(t => t.Name == element.Name.LocalName);
                if (elementType == null)
                    continue;
                object created = Activator.CreateInstance(elementType);
                string key = (string)element.Attribute(X + "Key"), name = (string)element.Attribute(X + "Name");
                if (key != null)
                    resources[key] = created;
                if (name != null)
                    names[name] = created;
            }
        }
    }
}

namespace System.Windows.Controls
{
    public class UserControl
    {
        static readonly Dispatcher uiThread = new Dispatcher();
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        public Dictionary<string, object> Resources { get; private set; }
        public Dispatcher Dispatcher { get { return uiThread; } }
        public event EventHandler<RoutedEventArgs> Loaded;

        public UserControl()
        {
            Resources = new Dictionary<string, object>();
        }

        protected void InitializeComponent()
        {
            XamlLoader.Load(this, Resources, names);
        }

        public object FindName(string name)
        {
            object found;
            names.TryGetValue(name, out found);
            return found;
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Uri Source { get; set; }
    }
}

namespace System.Windows.Media
{
    public class RotateTransform
    {
        public double Angle { get; set; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The UI thread: calls are queued and run in order on a thread of its own.
    /// </summary>
    public class Dispatcher
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        internal Dispatcher()
        {
            new Thread(delegate()
            {
                foreach (Action call in queue.GetConsumingEnumerable())
                    call();
            }) { IsBackground = true }.Start();
        }

        public void BeginInvoke(Delegate d, params object[] args)
        {
            queue.Add(delegate { d.DynamicInvoke(args); });
        }
    }
}

// The clock's files use these namespaces but none of their types.
namespace System.Windows.Ink { class Empty { } }
namespace System.Windows.Media.Animation { class Empty { } }
