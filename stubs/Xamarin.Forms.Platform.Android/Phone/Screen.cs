// Part of the phone stand-in (no Xamarin.Forms.Platform.Android type): what the screen shows, read from the
// pages and views the renderer stand-in shows, as lines of plain text; and finding what a touch names (by the
// text it shows or its x:Name) among what is visible.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Phone
{
    internal sealed class Screen
    {
        static readonly MethodInfo nameOf = typeof(NameScope).GetMethod("NameOf", BindingFlags.Instance | BindingFlags.NonPublic);

        readonly PlatformRenderer renderer;

        public Screen(PlatformRenderer renderer)
        {
            this.renderer = renderer;
        }

        // The page on top: its title and toolbar, then each visible label, field, button, switch, image with a
        // tap and list row in order; then the open flyout menu, the toast, the dialog on top and the keyboard.
        public string Print()
        {
            var lines = new List<string>();
            var page = renderer.CurrentPage;
            if (page == null)
            {
                return "(no page)";
            }
            lines.Add("Page: " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : " \"" + page.Title + "\""));
            // Every toolbar item is printed on one line in its order, while on Android the items
            // whose Order is Secondary go to the overflow menu and not the bar.
            var toolbar = ToolbarItems(page).Select(t => "[" + ToolbarName(t) + "]").ToList();
            if (toolbar.Count > 0)
            {
                lines.Add("Toolbar: " + string.Join(" ", toolbar));
            }
            PrintChildren(page, lines, "");
            var flyoutPage = renderer.PresentedFlyoutPage;
            if (flyoutPage != null)
            {
                lines.Add("-- Menu --");
                PrintChildren(flyoutPage.Flyout, lines, "");
            }
            if (Android.AndroidDevice.Toast != null)
            {
                lines.Add("Toast: " + Android.AndroidDevice.Toast);
            }
            var dialog = renderer.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                lines.Add("-- " + dialog.Kind + " --");
                if (!string.IsNullOrEmpty(dialog.Title))
                {
                    lines.Add(dialog.Title);
                }
                if (!string.IsNullOrEmpty(dialog.Message))
                {
                    lines.Add(dialog.Message);
                }
                lines.Add(string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")));
            }
            if (Android.AndroidDevice.KeyboardShown)
            {
                lines.Add("Keyboard: up");
            }
            return string.Join(Environment.NewLine, lines);
        }

        void PrintChildren(Element element, List<string> lines, string indent)
        {
            foreach (var child in renderer.Children(element))
            {
                if (child is VisualElement visualElement && !PlatformRenderer.IsShown(visualElement))
                {
                    continue;
                }
                if (child is ListView || child is ItemsView)
                {
                    PrintRows(child, lines, indent);
                    continue;
                }
                var line = Describe(child);
                if (line != null)
                {
                    lines.Add(indent + line);
                }
                PrintChildren(child, lines, indent);
            }
        }

        void PrintRows(Element list, List<string> lines, string indent)
        {
            if (list is ListView listView && listView.HeaderElement is VisualElement header && PlatformRenderer.IsShown(header))
            {
                lines.AddIfNotNull(indent, Describe(header));
                PrintChildren(header, lines, indent);
            }
            foreach (var row in renderer.Rows(list))
            {
                if (row.Root is VisualElement root && !PlatformRenderer.IsShown(root))
                {
                    continue;
                }
                if (row.Group < 0 && row.Index < 0)
                {
                    // A collection view's header, footer or empty view.
                    lines.AddIfNotNull(indent, Describe(row.Root));
                    PrintChildren(row.Root, lines, indent);
                    continue;
                }
                // Only the row's labels (or its text cell's texts) make its line, so buttons,
                // switches and images in a row print nothing, though a real screen shows them.
                var text = RowText(row.Root);
                lines.Add(indent + (row.Index < 0 ? "# " : "- ") + (text.Length > 0 ? text : "(item)"));
            }
            if (list is ListView footerList && footerList.FooterElement is VisualElement footer && PlatformRenderer.IsShown(footer))
            {
                lines.AddIfNotNull(indent, Describe(footer));
                PrintChildren(footer, lines, indent);
            }
        }

        // The visible text of a row: its labels (or the texts of a text cell), joined.
        string RowText(Element root)
        {
            var texts = new List<string>();
            if (root is TextCell textCell)
            {
                texts.Add(textCell.Text);
                texts.Add(textCell.Detail);
            }
            if (root is Label rootLabel)
            {
                texts.Add(LabelText(rootLabel));
            }
            texts.AddRange(renderer.Descendants(root, true).OfType<Label>().Select(LabelText));
            return string.Join(" | ", texts.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim()));
        }

        string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    return string.IsNullOrWhiteSpace(text) ? null : text.Trim();
                case Entry entry:
                    return FieldName(entry, entry.Placeholder) + ": " + (entry.IsPassword ? new string('•', entry.Text?.Length ?? 0) : entry.Text);
                case Editor editor:
                    return FieldName(editor, editor.Placeholder) + ": " + editor.Text;
                case SearchBar searchBar:
                    return FieldName(searchBar, searchBar.Placeholder) + ": " + searchBar.Text;
                case Button button:
                    return "[" + (string.IsNullOrEmpty(button.Text) ? NameOf(button) ?? ImageName(button.ImageSource) : button.Text) + "]" + (button.IsEnabled ? "" : " (disabled)");
                case Switch toggle:
                    return (NameOf(toggle) ?? "Switch") + ": " + (toggle.IsToggled ? "on" : "off");
                case WebView webView:
                    return "(web page: " + (webView.Source as UrlWebViewSource)?.Url + ")";
                // An image without a tap recognizer prints nothing, though a real screen shows it.
                case View view when IsImage(view) && HasTap(view):
                    return "(image " + (NameOf(view) ?? ImageName(ImageSourceOf(view))) + ")";
                // Pickers, sliders, check boxes and other views add no line of their own, though a
                // real screen shows them, but PrintChildren still prints their children.
                default:
                    return null;
            }
        }

        string FieldName(VisualElement field, string placeholder)
        {
            return string.IsNullOrEmpty(placeholder) ? NameOf(field) ?? field.GetType().Name : placeholder;
        }

        public static string LabelText(Label label)
        {
            return label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
        }

        static bool IsImage(View view)
        {
            return view is Image || view.GetType().Name.EndsWith("Image", StringComparison.Ordinal);
        }

        static ImageSource ImageSourceOf(View view)
        {
            return view.GetType().GetProperty("Source")?.GetValue(view) as ImageSource;
        }

        static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                default:
                    return "image";
            }
        }

        static bool HasTap(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        // The x:Name an element was given in the XAML that made it, if any.
        public static string NameOf(Element element)
        {
            for (Element scoped = element; scoped != null; scoped = scoped.Parent)
            {
                if (NameScope.GetNameScope(scoped) is NameScope scope)
                {
                    var name = nameOf?.Invoke(scope, new object[] { element }) as string;
                    if (name != null)
                    {
                        return name;
                    }
                }
            }
            return null;
        }

        public static IEnumerable<ToolbarItem> ToolbarItems(Page page)
        {
            return page.ToolbarItems;
        }

        // A toolbar item shows its text, or without text its icon, named by the icon's file.
        public static string ToolbarName(ToolbarItem item)
        {
            return string.IsNullOrEmpty(item.Text) && item.IconImageSource != null ? ImageName(item.IconImageSource) : item.Text;
        }

        // The visible elements a touch can reach now: the open flyout menu if there is one, else the page on top.
        public IEnumerable<Element> Touchable()
        {
            var flyoutPage = renderer.PresentedFlyoutPage;
            // While the flyout is open, only its menu can be reached here. On a phone the detail
            // stays visible beside the drawer, and a tap on it closes the drawer.
            var page = flyoutPage != null ? flyoutPage.Flyout : renderer.CurrentPage;
            if (page == null)
            {
                return Enumerable.Empty<Element>();
            }
            return new Element[] { page }.Concat(renderer.Descendants(page, true));
        }

        // The top-most (last laid out) enabled view with a tap whose laid-out bounds hold the element's centre.
        public View HitTest(Element element)
        {
            var bounds = Bounds(element);
            if (bounds == null)
            {
                return null;
            }
            var centre = bounds.Value.Center;
            // InputTransparent is not checked here, so a view that has it set can still take the
            // touch if it has a single-tap recognizer. In Xamarin.Forms on Android such a view
            // gets no touches.
            return Touchable().OfType<View>()
                .Where(v => v.IsEnabled && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.NumberOfTapsRequired <= 1))
                .LastOrDefault(v => Bounds(v)?.Contains(centre) == true);
        }

        // Where a view lies on the page, from its layout and its parents' (scrolled) layouts; null for one that
        // is not laid out on the page itself (in a list's row).
        static Rectangle? Bounds(Element element)
        {
            if (!(element is VisualElement visualElement) || visualElement.Width <= 0 || visualElement.Height <= 0)
            {
                return null;
            }
            // The result adds up only layout positions and scroll offsets. TranslationX,
            // TranslationY, Scale and Rotation, which Android applies to the native view a touch
            // lands on, are left out.
            var bounds = visualElement.Bounds;
            for (var parent = element.Parent; !(parent is Page); parent = parent.Parent)
            {
                if (!(parent is VisualElement parentElement) || parent is ListView || parent is ItemsView)
                {
                    return null;
                }
                bounds.X += parentElement.X - (parent is ScrollView scrollView ? scrollView.ScrollX : 0);
                bounds.Y += parentElement.Y - (parent is ScrollView scrolled ? scrolled.ScrollY : 0);
            }
            return bounds;
        }

        // The first visible element that shows the text or has the x:Name (exactly, else ignoring case).
        public Element Find(string target, Func<Element, bool> accept)
        {
            var elements = Touchable().Where(accept).ToList();
            return elements.FirstOrDefault(e => Names(e).Any(n => n == target))
                ?? elements.FirstOrDefault(e => Names(e).Any(n => string.Equals(n, target, StringComparison.OrdinalIgnoreCase)));
        }

        static IEnumerable<string> Names(Element element)
        {
            var name = NameOf(element);
            if (name != null)
            {
                yield return name;
            }
            switch (element)
            {
                case Label label:
                    var text = LabelText(label);
                    if (text != null)
                    {
                        yield return text.Trim();
                    }
                    break;
                case Button button:
                    if (button.Text != null)
                    {
                        yield return button.Text.Trim();
                    }
                    else if (button.ImageSource != null)
                    {
                        // A button without text is named by its image, as the screen shows it.
                        yield return ImageName(button.ImageSource);
                    }
                    break;
                case TextCell textCell:
                    if (textCell.Text != null)
                    {
                        yield return textCell.Text.Trim();
                    }
                    break;
                case Entry entry:
                    if (entry.Placeholder != null)
                    {
                        yield return entry.Placeholder;
                    }
                    break;
                case Editor editor:
                    if (editor.Placeholder != null)
                    {
                        yield return editor.Placeholder;
                    }
                    break;
                case SearchBar searchBar:
                    if (searchBar.Placeholder != null)
                    {
                        yield return searchBar.Placeholder;
                    }
                    break;
                case View view when IsImage(view):
                    var source = ImageName(ImageSourceOf(view));
                    yield return source;
                    yield return System.IO.Path.GetFileNameWithoutExtension(source);
                    break;
            }
        }
    }

    internal static class LineListExtensions
    {
        public static void AddIfNotNull(this List<string> lines, string indent, string line)
        {
            if (line != null)
            {
                lines.Add(indent + line);
            }
        }
    }
}
