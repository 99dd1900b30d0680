// Stand-in for the phone's libraries that NaoZhong calls: plain objects, nothing drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Microsoft.Phone;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    public class RoutedEventArgs : EventArgs { }
    public class ApplicationUnhandledExceptionEventArgs : EventArgs { }
    public enum Visibility { Visible, Collapsed }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        public event EventHandler<RoutedEventArgs> Loaded;
        internal void Load() => Loaded?.Invoke(this, new RoutedEventArgs());
        internal IEnumerable<string> Screen() => Visibility == Visibility.Visible ? Lines() : [];
        internal virtual IEnumerable<string> Lines() => [];
        internal virtual void OnTap() { }
        internal virtual void OnType(string text) { }
        internal virtual void OnPick(int index) { }
    }

    public class Application
    {
        public Application() => Current = this;
        public static Application Current { get; private set; }
        public SilverlightHost Host { get; } = new();
        public object RootVisual { get; set; }
        public List<object> ApplicationLifetimeObjects { get; } = [];
        /// <summary>
        /// Handlers are dropped and never called, while Silverlight raises this event for
        /// exceptions the app leaves unhandled.
        /// </summary>
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException { add { } remove { } }
        public static void LoadComponent(object component, Uri resourceLocator) => Device.Load(component, resourceLocator.OriginalString.TrimStart('/'));
    }

    public class SilverlightHost { public Settings Settings { get; } = new(); }
    public class Settings { public bool EnableFrameRateCounter { get; set; } }
    /// <summary>
    /// Prints the text and returns at once, whereas on the phone the call blocks until the user
    /// closes the dialog.
    /// </summary>
    public static class MessageBox { public static void Show(string text) => Console.WriteLine("! " + text); }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        static readonly List<Timer> running = [];
        public TimeSpan Interval { get; set; }
        public event EventHandler Tick;
        /// <summary>
        /// Tick runs on a thread-pool thread through System.Threading.Timer, not on the UI
        /// dispatcher thread that raises it in Silverlight.
        /// </summary>
        public void Start() => running.Add(new Timer(_ => Tick?.Invoke(this, EventArgs.Empty), null, Interval, Interval));
    }
}

namespace System.Windows.Controls
{
    public class SelectionChangedEventArgs : RoutedEventArgs { }

    public class Page : UIElement
    {
        internal Dictionary<string, UIElement> Named = [];
        public UIElement Content { get; set; }
        public NavigationService NavigationService { get; internal set; }
        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
        internal override IEnumerable<string> Lines() => Content.Screen();
    }

    public class StackPanel : UIElement
    {
        public List<UIElement> Children { get; } = [];
        internal override IEnumerable<string> Lines() => Children.SelectMany(c => c.Screen());
    }

    public class TextBlock : UIElement
    {
        public string Text { get; set; }
        internal override IEnumerable<string> Lines() => [Text];
    }

    public class TextBox : TextBlock
    {
        public event EventHandler<RoutedEventArgs> GotFocus;
        public event EventHandler<GestureEventArgs> Tap;
        internal override void OnTap() => Tap?.Invoke(this, new GestureEventArgs());
        internal override void OnType(string text) { GotFocus?.Invoke(this, new RoutedEventArgs()); Text = text; }
    }

    public class Button : UIElement
    {
        public object Content { get; set; }
        public event EventHandler<RoutedEventArgs> Click;
        internal override IEnumerable<string> Lines() => [Content as string];
        internal override void OnTap() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class ListBox : UIElement
    {
        IEnumerable items;
        public IEnumerable ItemsSource { set { items = value; SelectedItem = null; } }
        public DataTemplate ItemTemplate { get; set; }
        public object SelectedItem { get; set; }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        internal override IEnumerable<string> Lines() => items?.Cast<object>().Select(o => ItemTemplate?.Show(o) ?? o + "") ?? [];
        internal override void OnPick(int index) { SelectedItem = items.Cast<object>().ElementAt(index); SelectionChanged?.Invoke(this, new()); }
    }

    public class DataTemplate
    {
        internal XElement Xml;
        internal string Show(object item) => string.Join(" ", Xml.Descendants().Attributes("Text")
            .Select(a => Regex.Replace(a.Value, @"{Binding (\w+)}", m => item.GetType().GetProperty(m.Groups[1].Value).GetValue(item) + "")));
    }

    public class MediaElement : UIElement
    {
        public double Volume { get; set; }
        public Uri Source { get; set; }
        internal override IEnumerable<string> Lines() => [Source?.OriginalString];
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }
    public class NavigationFailedEventArgs : EventArgs { }
    public class JournalEntry { }

    public class NavigationService
    {
        readonly Stack<Page> back = new();
        internal Page Content;
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed { add { } remove { } }
        public bool CanGoBack => back.Count > 0;
        public JournalEntry RemoveBackEntry() => back.TryPop(out _) ? new JournalEntry() : null;
        public void GoBack() => Show(back.Pop());

        /// <summary>
        /// The whole navigation, including Navigated, OnNavigatedTo and Loaded, finishes before
        /// this returns, while the phone navigates asynchronously.
        /// </summary>
        public void Navigate(Uri source)
        {
            var app = Application.Current.GetType().Assembly;
            var name = app.GetManifestResourceNames().FirstOrDefault(n => n.Equals(source.OriginalString.TrimStart('/'), StringComparison.OrdinalIgnoreCase));
            var page = (Page)Activator.CreateInstance(app.GetType(XElement.Load(app.GetManifestResourceStream(name)).Attribute(Device.X + "Class").Value));
            if (Content != null) back.Push(Content);
            Show(page);
        }

        void Show(Page page)
        {
            var e = new NavigationEventArgs();
            Content = page;
            page.NavigationService = this;
            Navigated?.Invoke(this, e);
            page.OnNavigatedTo(e);
            page.Load();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : NavigationService { public PhoneApplicationFrame() => Device.Frame = this; }

    public class PhoneApplicationPage : Page
    {
        public ApplicationBar ApplicationBar { get; set; }
        internal override IEnumerable<string> Lines() => base.Lines().Concat(ApplicationBar?.Screen() ?? []);
    }

    public class ListPicker : UIElement
    {
        IEnumerable items;
        public IEnumerable ItemsSource { set { items = value; SelectedIndex = 0; } }
        public int SelectedIndex { get; set; }
        public object SelectedItem => items.Cast<object>().ElementAt(SelectedIndex);
        internal override IEnumerable<string> Lines() => [SelectedItem + ""];
        internal override void OnPick(int index) => SelectedIndex = index;
    }

    public class TimePicker : UIElement
    {
        public DateTime? Value { get; set; } = DateTime.Now;
        public string ValueString => $"{Value:t}";
        internal override IEnumerable<string> Lines() => [ValueString];
        internal override void OnType(string text) => Value = DateTime.Today + TimeSpan.Parse(text);
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public enum IdleDetectionMode { Enabled, Disabled }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() => Current = this;
        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        /// <summary>
        /// None of these lifecycle events is ever raised here, while the phone raises them as the
        /// app starts, closes, is deactivated or returns.
        /// </summary>
        public event EventHandler<LaunchingEventArgs> Launching { add { } remove { } }
        public event EventHandler<ClosingEventArgs> Closing { add { } remove { } }
        public event EventHandler<ActivatedEventArgs> Activated { add { } remove { } }
        public event EventHandler<DeactivatedEventArgs> Deactivated { add { } remove { } }
    }

    public class ApplicationBar : StackPanel { }

    public class ApplicationBarIconButton : TextBlock
    {
        public event EventHandler Click;
        internal override void OnTap() => Click?.Invoke(this, EventArgs.Empty);
    }
}

namespace Microsoft.Phone.Scheduler
{
    public enum RecurrenceInterval { None, Daily, Weekly }

    public class Alarm
    {
        public Alarm(string name) => Name = name;
        public string Name { get; }
        public string Content { get; set; }
        public Uri Sound { get; set; }
        public DateTime BeginTime { get; set; }
        public RecurrenceInterval RecurrenceType { get; set; }
    }

    public static class ScheduledActionService
    {
        public static Alarm Find(string name) => Device.Load<Dictionary<string, Alarm>>("alarms.json").GetValueOrDefault(name);
        public static void Remove(string name) => Device.Change<Dictionary<string, Alarm>>("alarms.json", all => all.Remove(name));

        /// <summary>
        /// Only saves the alarm in a JSON file, and no alarm ever rings in this stub.
        /// </summary>
        public static void Add(Alarm action) => Device.Change<Dictionary<string, Alarm>>("alarms.json", all => all.Add(action.Name, action));
    }
}

namespace System.Data.Linq
{
    public class Table<TEntity> : List<TEntity>
    {
        /// <summary>
        /// The row joins the list at once, so queries see it before SubmitChanges, unlike LINQ to
        /// SQL, where pending inserts reach the table only on submit.
        /// </summary>
        public void InsertOnSubmit(TEntity entity) => Add(entity);
        public void DeleteOnSubmit(TEntity entity) { ArgumentNullException.ThrowIfNull(entity); Remove(entity); }
    }

    public class DataContext
    {
        readonly string file;

        /// <summary>
        /// Only the file name of the connection string is kept, and public fields are filled from
        /// JSON instead of from a SQL Server Compact database.
        /// </summary>
        public DataContext(string fileOrConnection)
        {
            file = IO.Path.GetFileName(fileOrConnection);
            var tables = Device.Load<Dictionary<string, JsonElement>>(file);
            foreach (var f in GetType().GetFields())
                f.SetValue(this, tables.TryGetValue(f.Name, out var rows) ? rows.Deserialize(f.FieldType) : Activator.CreateInstance(f.FieldType));
        }

        public bool DatabaseExists() => IO.File.Exists(Device.Stored(file));
        public void CreateDatabase() => SubmitChanges();
        public void SubmitChanges() => Device.Save(file, this);
    }
}

namespace System.Data.Linq.Mapping
{
    public enum AutoSync { Default, OnInsert }
    public class TableAttribute : Attribute { }

    public class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
        public string DbType { get; set; }
        public bool CanBeNull { get; set; }
        public AutoSync AutoSync { get; set; }
    }
}

namespace System.IO.IsolatedStorage
{
    public class IsolatedStorageSettings
    {
        public static IsolatedStorageSettings ApplicationSettings { get; } = new();
        static Dictionary<string, string> Stored() => Device.Load<Dictionary<string, string>>("settings.json");
        public bool Contains(string key) => Stored().ContainsKey(key);
        /// <summary>
        /// Values are cast to string, so only strings can be stored, and each change is written to
        /// disk at once instead of when the settings are saved.
        /// </summary>
        public object this[string key] { get => Stored()[key]; set => Device.Change<Dictionary<string, string>>("settings.json", s => s[key] = (string)value); }
        public void Add(string key, object value) => Device.Change<Dictionary<string, string>>("settings.json", s => s.Add(key, (string)value));
    }
}
