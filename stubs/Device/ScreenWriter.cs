// Part of the device stand-in: draws a page as text, one numbered line for each view the user can
// see, and keeps what each number stands for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Travel.Stubs.Device
{
    /// <summary>
    /// Where the Android renderers draw native views, this writes each visible view as a text line;
    /// a numbered line's number, minus one, is the index in Targets of its view, toolbar item or
    /// Row.
    /// </summary>
    class ScreenWriter
    {
        public class Row
        {
            public ListView List;
            public int Index;
            public Cell Cell;
        }

        readonly StringBuilder text = new StringBuilder();
        public List<object> Targets { get; } = new List<object>();

        public override string ToString() => text.ToString();

        public void Line(string line) => text.Append(line).Append('\n');

        void Item(object target, int depth, string line)
        {
            Targets.Add(target);
            Line("[" + Targets.Count + "] " + new string(' ', depth * 2) + line);
        }

        public void Page(Page page, bool withToolbar)
        {
            Line("== " + page.Title + " ==");
            if (withToolbar)
                foreach (var item in page.ToolbarItems)
                    Item(item, 0, "toolbar: " + (string.IsNullOrEmpty(item.Text) ? Image(item.IconImageSource) : item.Text));
            if (page is ContentPage content && content.Content != null)
                View(content.Content, 0);
        }

        static string Quote(string s) => "\"" + (s ?? "").Replace("\n", " / ") + "\"";

        static string Image(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file: return "image " + file.File;
                case UriImageSource uri: return "image " + uri.Uri;
                case StreamImageSource stream:
                    return "image " + (ResourceName(stream.Stream?.Target, 3) ?? "(picture)");
                default: return "image (none)";
            }
        }

        /// <summary>A resource image's name: the string its loader was made for.</summary>
        static string ResourceName(object closure, int depth)
        {
            if (closure == null || depth == 0)
                return null;
            var fields = closure.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return fields.Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(closure)).FirstOrDefault()
                ?? fields.Select(f => f.GetValue(closure)).OfType<Delegate>().Select(d => ResourceName(d.Target, depth - 1)).FirstOrDefault(n => n != null);
        }

        void View(View view, int depth)
        {
            if (!view.IsVisible)
                return;
            string disabled = view.IsEnabled ? "" : " (disabled)";
            switch (view)
            {
                case Label label:
                    Item(view, depth, "label " + Quote(label.Text ?? label.FormattedText?.ToString()));
                    return;
                case Button button:
                    Item(view, depth, "button " + Quote(button.Text) + disabled);
                    return;
                case Entry entry:
                    Item(view, depth, "entry (" + entry.Placeholder + ") " + Quote(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "****" : entry.Text) + disabled);
                    return;
                case Editor editor:
                    Item(view, depth, "editor " + Quote(editor.Text) + disabled);
                    return;
                case SearchBar search:
                    Item(view, depth, "search (" + search.Placeholder + ") " + Quote(search.Text) + disabled);
                    return;
                case Picker picker:
                    Item(view, depth, "picker (" + picker.Title + ") " + Quote(picker.SelectedItem?.ToString()) + " of: " + string.Join(" | ", picker.Items));
                    return;
                case Switch toggle:
                    Item(view, depth, "switch " + (toggle.IsToggled ? "on" : "off"));
                    return;
                case Xamarin.Forms.Image image:
                    if (image.Source != null)
                        Item(view, depth, Image(image.Source));
                    return;
                case CachedImage cached:
                    Item(view, depth, Image(cached.Source));
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        Line("    " + new string(' ', depth * 2) + "(busy)");
                    return;
                case WebView web:
                    Item(view, depth, "web " + (web.Source as UrlWebViewSource)?.Url);
                    return;
                case Map map:
                    var centre = map.VisibleRegion?.Center;
                    Item(view, depth, "map " + map.MapType + (centre.HasValue ? " at " + Math.Round(centre.Value.Latitude, 4) + "," + Math.Round(centre.Value.Longitude, 4) : ""));
                    foreach (var pin in map.Pins)
                        Line("    " + new string(' ', depth * 2) + "  pin " + Quote(pin.Label) + " " + Math.Round(pin.Position.Latitude, 4) + "," + Math.Round(pin.Position.Longitude, 4));
                    return;
                case ListView list:
                    Rows(list, depth);
                    return;
            }
            foreach (var child in ((IElementController)view).LogicalChildren.OfType<View>())
                View(child, depth + (view is Layout && view.GestureRecognizers.Count > 0 ? 1 : 0));
        }

        void Rows(ListView list, int depth)
        {
            var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            for (int i = 0; i < cells.Count; i++)
            {
                var cell = cells[i];
                string shown = cell is TextCell t ? t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " / " + t.Detail)
                    : cell is ViewCell v ? string.Join(" | ", Texts(v.View)) : cell.ToString();
                Item(new Row { List = list, Index = i, Cell = cell }, depth, "row " + Quote(shown));
            }
        }

        static IEnumerable<string> Texts(View view)
        {
            if (view == null || !view.IsVisible)
                yield break;
            if (view is Label label)
                yield return label.Text;
            foreach (var child in ((IElementController)view).LogicalChildren.OfType<View>())
                foreach (var s in Texts(child))
                    yield return s;
        }
    }
}
