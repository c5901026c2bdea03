/*
 * A test helper that loads a view's XAML from the test output folder and collects every wiring
 * mismatch before failing once. A first pass walks each element, checking its type, attributes,
 * handlers and top-level {Binding} paths, and records the type of each x:Name. It then compares
 * the names that XamlLoader.Prepare reports with the fields on the owner and bindings types, in
 * both directions.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using GalvoTor.App.Helpers;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace GalvoTor.Tests;

/// <summary>
/// What the XAML compiler would have refused, checked on a view's .xaml: every element and plain
/// attribute exists on its WinUI type, each handler is a method of the owner, each x:Name has a
/// field of a matching type (obj&lt;N&gt; on the bindings class) and each such field its element,
/// and each {Binding} path outside templates starts with a member of the data context.
/// </summary>
public static class ViewWiring
{
    /// <summary>
    /// Includes non-public members, since the named fields and click handlers in these views are
    /// private.
    /// </summary>
    private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Searched in this order; the first namespace that holds a type of that name wins.
    /// </summary>
    private static readonly string[] Namespaces =
    [
        "Microsoft.UI.Xaml.Controls", "Microsoft.UI.Xaml.Controls.Primitives", "Microsoft.UI.Xaml",
        "Microsoft.UI.Xaml.Shapes", "Microsoft.UI.Xaml.Documents", "Microsoft.UI.Xaml.Media",
    ];

    public static void Check(Type owner, string xamlFile, Type dataContext = null, Type bindings = null)
    {
        // The path is relative to AppContext.BaseDirectory, so the .xaml file must be copied to
        // the test output.
        var path = Path.Combine(AppContext.BaseDirectory, xamlFile);
        var doc = XDocument.Load(path);
        var errors = new List<string>();
        var types = new Dictionary<string, Type>();

        foreach (var element in doc.Root!.DescendantsAndSelf())
        {
            // Property-element tags such as Grid.RowDefinitions are not types and are skipped,
            // while DescendantsAndSelf still visits their children.
            if (element.Name.LocalName.Contains('.'))
                continue;
            var type = Resolve(element.Name.LocalName);
            if (type == null)
            {
                errors.Add($"unknown element <{element.Name.LocalName}>");
                continue;
            }

            // Only unprefixed attributes are checked: x: attributes, xmlns declarations and
            // attached properties such as Grid.Row are left out.
            foreach (var attribute in element.Attributes().Where(a => a.Name.Namespace == XNamespace.None && !a.IsNamespaceDeclaration && !a.Name.LocalName.Contains('.')))
            {
                var name = attribute.Name.LocalName;
                // An attribute that names an event must name an owner method; GetMethod throws
                // AmbiguousMatchException if that name is overloaded.
                if (type.GetEvent(name) != null)
                {
                    if (owner.GetMethod(attribute.Value, Instance) == null)
                        errors.Add($"handler {attribute.Value} missing on {owner.Name}");
                }
                else if (type.GetProperty(name) == null)
                    errors.Add($"<{type.Name}> has no member {name}");
            }

            // If two elements share an x:Name, the later element's type replaces the earlier one.
            if (element.Attribute(XNamespace.Get("http://schemas.microsoft.com/winfx/2006/xaml") + "Name") is { } xName)
                types[xName.Value] = type;

            // Elements under any ancestor whose name ends in Template are skipped, since a
            // template's bindings resolve against its items rather than the page's data context.
            if (dataContext != null && !element.Ancestors().Any(a => a.Name.LocalName.EndsWith("Template")))
            {
                // Attribute values are joined, and each {Binding} is checked by its first path
                // segment; for example "{Binding Path=Title.Length}" checks Title.
                foreach (Match match in Regex.Matches(string.Concat(element.Attributes().Select(a => a.Value)), @"\{Binding\s+(?:Path=)?([A-Za-z_]\w*)"))
                {
                    if (dataContext.GetProperty(match.Groups[1].Value) == null)
                        errors.Add($"{{Binding {match.Groups[1].Value}}} missing on {dataContext.Name}");
                }
            }
        }

        // Reloads the file so Prepare gets its own document rather than the one walked above.
        var prepared = XamlLoader.Prepare(XDocument.Load(path), owner);
        // Names starting with two underscores are not matched against fields.
        foreach (var name in prepared.Names.Where(n => !n.StartsWith("__")))
        {
            // A name made of obj plus digits is looked up on the bindings type when one is given;
            // every other name, and any obj name without a bindings type, must be a field on the
            // owner.
            var holder = bindings != null && Regex.IsMatch(name, @"^obj\d+$") ? bindings : owner;
            var field = holder.GetField(name, Instance);
            // A name with no x:Name entry in types skips the type comparison; otherwise a Control
            // field passes for a Button element, but a Grid field fails for a ScrollViewer.
            if (field == null)
                errors.Add($"no field {name} on {holder.Name}");
            else if (types.TryGetValue(name, out var type) && !field.FieldType.IsAssignableFrom(type))
                errors.Add($"field {name} is {field.FieldType.Name}, element is {type.Name}");
        }

        // In the reverse direction, each element-typed field must appear among the prepared names.
        foreach (var holder in new[] { owner, bindings }.Where(t => t != null))
        {
            // Fields whose names contain '<', such as auto-property backing fields, are skipped,
            // and fields of types other than UIElement are never checked.
            foreach (var field in holder!.GetFields(Instance).Where(f => typeof(UIElement).IsAssignableFrom(f.FieldType) && !f.Name.Contains('<')))
            {
                if (!prepared.Names.Contains(field.Name))
                    errors.Add($"field {field.Name} has no element");
            }
        }

        // All mismatches are reported together after the file name, joined with "; ".
        Assert.True(errors.Count == 0, xamlFile + ": " + string.Join("; ", errors));
    }

    /// <summary>
    /// Returns null when none of the listed namespaces in the WinUI controls assembly holds that
    /// name.
    /// </summary>
    private static Type Resolve(string localName) =>
        Namespaces.Select(ns => typeof(Button).Assembly.GetType(ns + "." + localName)).FirstOrDefault(t => t != null);
}
