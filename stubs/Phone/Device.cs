// Stand-in for the phone itself: reads the XAML, runs the app, shows its screen on the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace Microsoft.Phone
{
    public static class Device
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly JsonSerializerOptions Json = new() { IncludeFields = true };
        internal static PhoneApplicationFrame Frame;
        public static string Store { get; set; } = Path.Combine(AppContext.BaseDirectory, "isostore");

        internal static string Stored(string name) => Path.Combine(Store, name);
        internal static T Load<T>(string name) where T : new() => File.Exists(Stored(name)) ? JsonSerializer.Deserialize<T>(File.ReadAllText(Stored(name)), Json) : new T();

        internal static void Save(string name, object value) { Directory.CreateDirectory(Store); File.WriteAllText(Stored(name), JsonSerializer.Serialize(value, value.GetType(), Json)); }
        internal static void Change<T>(string name, Action<T> change) where T : new() { var value = Load<T>(name); change(value); Save(name, value); }

        internal static void Load(object component, string name) => Fill(component, component, XElement.Load(component.GetType().Assembly.GetManifestResourceStream(name)));

        static void Fill(object owner, object target, XElement e)
        {
            foreach (var a in e.Attributes())
            {
                var name = a.Name.LocalName;
                if (name == "Name") owner.GetType().GetField(a.Value, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, target);
                // Attribute values are assigned as raw strings, and attributes that match no
                // property or event are skipped, whereas the XAML parser converts values to the
                // property type and rejects unknown members.
                if (target.GetType().GetEvent(name) is EventInfo ev) ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, owner, a.Value));
                else target.GetType().GetProperty(name)?.SetValue(target, a.Value);
                if (owner is Page page && name is "Name" or "Text" or "Content") page.Named[a.Value] = (UIElement)target;
            }
            foreach (var c in e.Elements())
            {
                var part = c.Name.LocalName.Split('.');
                if (part.Length > 1)
                {
                    var p = target.GetType().GetProperty(part[1]);
                    foreach (var v in c.Elements().Select(v => Create(owner, v)))
                        if (p.GetValue(target) is IList list) list.Add(v); else p.SetValue(target, v);
                }
                else if (target is Page page) page.Content = (UIElement)Create(owner, c);
                else ((StackPanel)target).Children.Add((UIElement)Create(owner, c));
            }
        }

        static object Create(object owner, XElement e)
        {
            var ns = e.Name.NamespaceName;
            var o = Activator.CreateInstance(typeof(Device).Assembly.GetType((ns.StartsWith("clr-namespace:") ? ns[14..ns.IndexOf(';')] : "System.Windows.Controls") + "." + e.Name.LocalName));
            if (o is DataTemplate t) t.Xml = e; else Fill(owner, o, e);
            return o;
        }

        public static void Run(Application app, string startPage)
        {
            try
            {
                Frame.Navigate(new Uri(startPage, UriKind.Relative));
                // Typing back on the first page ends the loop and the app, just as the hardware
                // Back key closes an app with no page behind it.
                for (var line = ""; line != null && (line != "back" || Frame.CanGoBack); line = Console.ReadLine())
                {
                    var word = line.Split(' ', 3);
                    var named = word.Length > 1 ? Frame.Content.Named.GetValueOrDefault(word[1]) : null;
                    switch (word[0])
                    {
                        case "tap": named?.OnTap(); break;
                        case "type": named?.OnType(word[2]); break;
                        case "pick": named?.OnPick(int.Parse(word[2])); break;
                        case "back": Frame.GoBack(); break;
                    }
                    Console.WriteLine("== " + Frame.Content.GetType().Name);
                    foreach (var text in Frame.Content.Screen().Where(t => !string.IsNullOrEmpty(t))) Console.WriteLine(text);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("app closed: " + e.Message);
            }
        }
    }
}
