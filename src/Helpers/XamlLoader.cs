using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;

namespace GalvoTor.App.Helpers;

/// <summary>
/// Loads a view's .xaml at run time and does what the XAML compiler's generated code would have
/// done: x:Class is dropped, named elements go to the owner's fields (obj&lt;N&gt; ones to the
/// bindings object's Connect), and event attributes are hooked to the owner's handlers.
/// </summary>
public static partial class XamlLoader
{
    private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
    private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public sealed record Prepared(XElement Content, IReadOnlyList<string> Names, IReadOnlyList<(string Element, string Event, string Handler)> Events);

    public static UIElement Load(object owner, string relativePath, IComponentConnector bindings = null)
    {
        var prepared = Prepare(XDocument.Load(Path.Combine(AppContext.BaseDirectory, relativePath)), owner.GetType());
        var root = (FrameworkElement)XamlReader.Load(prepared.Content.ToString(SaveOptions.DisableFormatting));
        switch (owner)
        {
            case Window window: window.Content = root; break;
            case UserControl control: control.Content = root; break;
        }

        foreach (var name in prepared.Names)
        {
            if (root.FindName(name) is not { } element)
                continue;
            var connection = ConnectionId().Match(name);
            if (connection.Success && bindings != null)
                bindings.Connect(int.Parse(connection.Groups[1].Value), element);
            else
                owner.GetType().GetField(name, InstanceMembers)?.SetValue(owner, element);
        }

        foreach (var (elementName, eventName, handler) in prepared.Events)
        {
            var element = root.FindName(elementName);
            var info = element.GetType().GetEvent(eventName)
                       ?? throw new InvalidOperationException($"{element.GetType().Name} has no event {eventName}");
            var method = owner.GetType().GetMethod(handler, InstanceMembers)!;
            info.AddEventHandler(element, Delegate.CreateDelegate(info.EventHandlerType!, owner, method));
        }

        return root;
    }

    /// <summary>
    /// Takes the content out of a Window / Page / UserControl root with the root's namespace
    /// declarations, and strips the event attributes: a value that names a two-argument method of
    /// the owner. Elements inside templates are left alone, as they are not in the view's name scope.
    /// </summary>
    public static Prepared Prepare(XDocument doc, Type ownerType)
    {
        var root = doc.Root!;
        root.Attribute(X + "Class")?.Remove();
        var content = root.Name.LocalName is "Window" or "Page" or "UserControl"
            ? new XElement(root.Elements().First(e => !e.Name.LocalName.Contains('.')))
            : new XElement(root);
        foreach (var ns in root.Attributes().Where(a => a.IsNamespaceDeclaration))
        {
            if (content.Attribute(ns.Name) == null)
                content.Add(new XAttribute(ns.Name, ns.Value));
        }

        var handlers = ownerType.GetMethods(InstanceMembers)
            .Where(m => m.GetParameters().Length == 2)
            .Select(m => m.Name)
            .ToHashSet();
        var names = new List<string>();
        var events = new List<(string, string, string)>();
        var generated = 0;
        foreach (var element in content.DescendantsAndSelf().Where(e => !InTemplate(e)).ToList())
        {
            foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == XNamespace.None && handlers.Contains(a.Value)).ToList())
            {
                if (element.Attribute(X + "Name") == null)
                    element.Add(new XAttribute(X + "Name", $"__handler{++generated}"));
                events.Add(((string)element.Attribute(X + "Name")!, attribute.Name.LocalName, attribute.Value));
                attribute.Remove();
            }

            if (element.Attribute(X + "Name") is { } name)
                names.Add(name.Value);
        }

        return new Prepared(content, names, events);
    }

    private static bool InTemplate(XElement element) =>
        element.Ancestors().Any(a => a.Name.LocalName is "DataTemplate" or "ControlTemplate" or "ItemsPanelTemplate");

    [GeneratedRegex(@"^obj(\d+)$")]
    private static partial Regex ConnectionId();
}
