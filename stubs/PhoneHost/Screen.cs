// What the phone's screen shows, one line per view, and the person's commands on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    static partial class Phone
    {
        /// <summary>The element and its visible descendants, in order; a list's rows are not descended.</summary>
        static IEnumerable<Element> Visible(Element element)
        {
            // Rows of a ListView or an ItemsView appear on a real screen but are not walked here,
            // so Find and the type command never reach a view inside a row; PrintPage lists
            // ListView rows separately through Rows, and ItemsView items are not listed at all.
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            if (element is ListView || element is ItemsView)
                yield break;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                foreach (var e in Visible(child))
                    yield return e;
        }

        static string Name(Element e) => e.StyleId;

        static string Kind(Element e) => e switch
        {
            Label _ => "Label", Button _ => "Button", ImageButton _ => "ImageButton", Entry _ => "Entry", Editor _ => "Editor",
            Picker _ => "Picker", DatePicker _ => "DatePicker", TimePicker _ => "TimePicker", Switch _ => "Switch",
            Image _ => "Image", ActivityIndicator _ => "ActivityIndicator", WebView _ => "WebView", ListView _ => "ListView",
            SKCanvasView _ => "SKCanvasView", _ => e.GetType().Name,
        };

        static string Source(ImageSource source) => source switch
        {
            null => "(none)",
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.ToString(),
            StreamImageSource _ => "(stream)",
            FontImageSource f => "font " + f.Glyph,
            _ => source.ToString(),
        };

        static string Html(string html)
        {
            string text = Regex.Replace(html ?? "", @"<(script|style)[\s\S]*?</\1>|<head[\s\S]*?</head>", " ", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " "));
            text = Regex.Replace(text, @"\s+", " ").Trim();
            return text.Length > 200 ? text.Substring(0, 200) : text;
        }

        static bool Tappable(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        /// <summary>The text a view shows, or null for a view that shows none worth a line.</summary>
        static string Describe(Element e)
        {
            string text = Shown(e);
            return text != null && Tappable(e) && text != "(tap)" ? text + " (tap)" : text;
        }

        static string Shown(Element e)
        {
            string disabled = e is VisualElement ve && !ve.IsEnabled ? " (disabled)" : "";
            switch (e)
            {
                case Label l: return OneLine(l.Text ?? l.FormattedText?.ToString() ?? "");
                case Button b: return OneLine(b.Text) + disabled;
                case ImageButton ib: return Source(ib.Source) + disabled;
                case Entry en: return $"'{en.Text}'" + disabled;
                case Editor ed: return $"'{OneLine(ed.Text)}'" + disabled;
                case Picker p: return $"[{string.Join(", ", p.Items)}] = {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "(none)")}" + disabled;
                case DatePicker d: return d.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + disabled;
                case TimePicker t: return t.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture) + disabled;
                case Switch s: return (s.IsToggled ? "on" : "off") + disabled;
                case Image i: return Source(i.Source);
                case ActivityIndicator a: return a.IsRunning ? "running" : "stopped";
                case WebView w:
                    return w.Source switch
                    {
                        UrlWebViewSource u => u.Url,
                        HtmlWebViewSource h => "html: " + Html(h.Html),
                        _ => "(none)",
                    };
                case ListView lv: return Rows(lv).Count(r => r.cell != null) + " rows";
                case SKCanvasView c: return $"{c.Width:0}x{c.Height:0}";
                case Syncfusion.SfPdfViewer.XForms.SfPdfViewer pdf: return (pdf.IsLicensed ? "" : "unlicensed, ") + (pdf.IsDocumentLoaded ? $"{pdf.PageCount} pages" : "no document");
            }
            return Name(e) != null || Tappable(e) ? (Tappable(e) ? "(tap)" : "") : null;
        }

        /// <summary>A list's rows as its renderer realizes them: group headers (cell null, header set) and cells.</summary>
        static List<(int group, int index, Cell cell, Cell header)> Rows(ListView list)
        {
            var rows = new List<(int, int, Cell, Cell)>();
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                for (int i = 0; i < items.Count; i++)
                    rows.Add((-1, i, items[i], null));
                return rows;
            }
            for (int g = 0; g < items.Count; g++)
            {
                var group = items.GetGroup(g);
                rows.Add((g, -1, null, group.HeaderContent));
                for (int i = 0; i < group.Count; i++)
                    rows.Add((g, i, group[i], null));
            }
            return rows;
        }

        static string CellText(Cell cell)
        {
            var texts = new List<string>();
            switch (cell)
            {
                case ImageCell ic: texts.AddRange(new[] { ic.Text, ic.Detail, Source(ic.ImageSource) }); break;
                case TextCell tc: texts.AddRange(new[] { tc.Text, tc.Detail }); break;
                case ViewCell vc when vc.View != null:
                    foreach (var e in Visible(vc.View))
                        texts.Add(e switch { Label l => l.Text ?? l.FormattedText?.ToString(), Button b => b.Text, Image i => Source(i.Source), _ => null });
                    break;
                default: texts.Add(cell?.BindingContext?.ToString()); break;
            }
            return OneLine(string.Join(" | ", texts.Where(t => !string.IsNullOrEmpty(t))));
        }

        static void PrintScreen()
        {
            try { PrintPage(); }
            catch (Exception e) { Exception(e); }
            Say("---");
        }

        static void PrintPage()
        {
            var root = TopRoot();
            var leaf = Leaf(root);
            Say($"[{leaf.GetType().Name}] Title: {OneLine(leaf.Title)}");
            var toolbar = Toolbar();
            if (toolbar.Count > 0)
                Say("toolbar: " + string.Join(" | ", toolbar.Select(t => t.Text + (t.IsEnabled ? "" : " (disabled)"))));
            foreach (var e in Visible(leaf).Skip(1))
            {
                string text = Describe(e);
                if (text == null)
                    continue;
                string name = Name(e);
                Say($"{Kind(e)}{(name != null ? " " + name : "")}{(text.Length > 0 ? ": " + text : "")}");
                if (e is ListView list)
                    foreach (var row in Rows(list))
                        Say(row.cell == null ? $"  group: {CellText(row.header)}" : $"  [{FlatIndex(list, row)}] {CellText(row.cell)}");
            }
            foreach (var alert in alerts)
                switch (alert)
                {
                    case AlertArguments a:
                        Say($"alert: {OneLine(a.Title)}: {OneLine(a.Message)}");
                        Say("buttons: " + string.Join(" | ", new[] { a.Accept, a.Cancel }.Where(b => b != null)));
                        break;
                    case ActionSheetArguments s:
                        Say($"action sheet: {OneLine(s.Title)}");
                        Say("buttons: " + string.Join(" | ", (s.Buttons ?? new string[0]).Concat(new[] { s.Destruction, s.Cancel }).Where(b => b != null)));
                        break;
                    case PromptArguments p:
                        Say($"prompt: {OneLine(p.Title)}: {OneLine(p.Message)}");
                        Say($"buttons: {p.Accept} | {p.Cancel}");
                        break;
                }
        }

        static int FlatIndex(ListView list, (int group, int index, Cell cell, Cell header) row)
            => Rows(list).Where(r => r.cell != null).ToList().FindIndex(r => r.group == row.group && r.index == row.index);

        static List<ToolbarItem> Toolbar()
        {
            var root = TopRoot();
            var pages = new List<Page> { Leaf(root) };
            for (Element e = pages[0].Parent; e is Page p; e = e.Parent)
                pages.Add(p);
            return pages.SelectMany(p => p.ToolbarItems).ToList();
        }

        static T Find<T>(string name) where T : Element
        {
            var views = Visible(Leaf(TopRoot())).OfType<T>().ToList();
            return views.FirstOrDefault(v => Name(v) == name)
                ?? throw new CommandException($"no visible {typeof(T).Name} named {name}");
        }

        /// <summary>A view with no name, as KIND#N: the N-th (from 0; "#0" may be left out) visible unnamed view of that kind.</summary>
        static Element Unnamed(IEnumerable<Element> views, string target)
        {
            var m = Regex.Match(target, @"^(\w+)(?:#(\d+))?$");
            return m.Success ? views.Where(v => Name(v) == null && Kind(v) == m.Groups[1].Value).ElementAtOrDefault(m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0) : null;
        }

        static string TextOf(Element e) => e switch { Label l => l.Text ?? l.FormattedText?.ToString(), Button b => b.Text, Image i => Source(i.Source), _ => null };

        static void Tap(string target)
        {
            var toolbarItem = Toolbar().FirstOrDefault(t => t.StyleId == target) ?? Toolbar().FirstOrDefault(t => t.Text == target);
            // A list's rows are tapped inside too, as a finger reaches a row's image or button.
            var views = Visible(Leaf(TopRoot())).SelectMany(v => new[] { v }.Concat(v is ListView list
                ? Rows(list).Select(r => r.cell).OfType<ViewCell>().Where(c => c.View != null).SelectMany(c => Visible(c.View))
                : Enumerable.Empty<Element>())).ToList();
            var view = views.FirstOrDefault(v => Name(v) == target);
            var numbered = Regex.Match(target, @"^(.+)#([1-9][0-9]*)$");
            if (view == null && toolbarItem == null && numbered.Success && !views.Any(v => TextOf(v) == target))
            {
                // NAME|TEXT#N: the Nth of the views named or showing it, in screen order.
                string shown = numbered.Groups[1].Value;
                view = views.Where(v => Name(v) == shown || TextOf(v) == shown).ElementAtOrDefault(int.Parse(numbered.Groups[2].Value) - 1);
            }
            if (view == null && toolbarItem != null)
            {
                if (!toolbarItem.IsEnabled)
                    throw new CommandException($"toolbar item {target} is disabled");
                ((IMenuItemController)toolbarItem).Activate();
                return;
            }
            view ??= views.FirstOrDefault(v => TextOf(v) == target) ?? Unnamed(views, target) ?? throw new CommandException($"nothing visible named or showing {target}");
            // Unlike a finger on a real screen, nothing is hit-tested by position. The chosen view
            // and then its ancestors up to the page are tried in turn, and the first Button,
            // ImageButton or view with a tap recognizer takes the tap. A disabled view met on the
            // way ends the tap with an error.
            for (Element e = view; e != null && !(e is Page); e = e.Parent)
            {
                if (e is VisualElement ve && !ve.IsEnabled)
                    throw new CommandException($"{Kind(e)} {target} is disabled");
                if (e is Button b) { b.SendPressed(); b.SendReleased(); b.SendClicked(); return; }
                if (e is ImageButton ib) { ib.SendPressed(); ib.SendReleased(); ib.SendClicked(); return; }
                if (e is View v && Tappable(v))
                {
                    // Only recognizers that need a single tap fire, so one with
                    // NumberOfTapsRequired of 2 or more never fires from this command, though a
                    // double tap on a phone would trigger it.
                    foreach (var tap in v.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired <= 1).ToList())
                        tap.SendTapped(v);
                    return;
                }
            }
            throw new CommandException($"{target} does not respond to a tap");
        }

        static string[] Args(string line, int count)
        {
            var parts = line.Split(' ', count + 1, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < count)
                throw new CommandException("usage: " + Usage);
            return parts;
        }

        const string Usage = "show | tap NAME|TEXT[#N]|KIND#N | type NAME|KIND#N TEXT | pick NAME INDEX | date NAME yyyy-MM-dd | time NAME HH:mm | toggle NAME | select LIST ROW | refresh LIST | answer BUTTON | back | outside | touch CANVAS X Y | shot CANVAS FILE.png | wait MS | open PAGE [GUION.PATH] | quit";

        static void Command(string line)
        {
            string word = line.Split(' ')[0], rest = line.Length > word.Length ? line.Substring(word.Length + 1).Trim() : "";
            string[] a;
            switch (word)
            {
                case "show": break;
                case "tap": Tap(rest); break;
                case "type":
                    a = line.Split(' ', 3);
                    if (a.Length < 2) throw new CommandException("usage: type NAME TEXT");
                    var view = Visible(Leaf(TopRoot())).OfType<InputView>().FirstOrDefault(v => Name(v) == a[1]) ?? Unnamed(Visible(Leaf(TopRoot())), a[1]) as InputView
                        ?? throw new CommandException($"no visible Entry or Editor named {a[1]}");
                    if (!view.IsEnabled || view.IsReadOnly) throw new CommandException($"{a[1]} is disabled");
                    // The whole text goes in with one assignment, so TextChanged fires once with
                    // the final text, where typing on a phone's keyboard changes Text and fires
                    // the event once per keystroke.
                    view.Text = a.Length > 2 ? a[2] : "";
                    break;
                case "pick":
                    a = Args(line, 3);
                    var picker = Find<Picker>(a[1]);
                    int index = int.Parse(a[2], CultureInfo.InvariantCulture);
                    if (index < -1 || index >= picker.Items.Count) throw new CommandException($"{a[1]} has {picker.Items.Count} items");
                    picker.SelectedIndex = index;
                    break;
                case "date":
                    a = Args(line, 3);
                    Find<DatePicker>(a[1]).Date = DateTime.ParseExact(a[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                case "time":
                    a = Args(line, 3);
                    Find<TimePicker>(a[1]).Time = TimeSpan.ParseExact(a[2], @"hh\:mm", CultureInfo.InvariantCulture);
                    break;
                case "toggle":
                    var toggle = Find<Switch>(Args(line, 2)[1]);
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case "select":
                    a = Args(line, 3);
                    var list = Find<ListView>(a[1]);
                    var rows = Rows(list).Where(r => r.cell != null).ToList();
                    int row = int.Parse(a[2], CultureInfo.InvariantCulture);
                    if (row < 0 || row >= rows.Count) throw new CommandException($"{a[1]} has {rows.Count} rows");
                    if (rows[row].group < 0) list.NotifyRowTapped(rows[row].index, rows[row].cell);
                    else list.NotifyRowTapped(rows[row].group, rows[row].index, rows[row].cell);
                    break;
                case "refresh":
                    var refreshed = Find<ListView>(Args(line, 2)[1]);
                    if (!refreshed.IsPullToRefreshEnabled) throw new CommandException($"{refreshed.StyleId} has no pull to refresh");
                    refreshed.BeginRefresh();
                    break;
                case "answer": Answer(rest); break;
                case "back": Back(); break;
                case "outside":
                    if (!(TopRoot() is PopupPage popup)) throw new CommandException("no popup is shown");
                    Watch(popup.SendBackgroundClick());
                    break;
                case "touch":
                    a = Args(line, 4);
                    var canvas = Find<SKCanvasView>(a[1]);
                    var point = new SKPoint(float.Parse(a[2], CultureInfo.InvariantCulture), float.Parse(a[3], CultureInfo.InvariantCulture));
                    // The touch is only a press and a release at one point, with no Moved events
                    // between them, and the release is sent even when the press was not handled.
                    if (!canvas.SendTouch(SKTouchAction.Pressed, point)) Say($"touch: {a[1]} did not handle it");
                    canvas.SendTouch(SKTouchAction.Released, point);
                    break;
                case "shot":
                    a = Args(line, 3);
                    var image = Find<SKCanvasView>(a[1]).Snapshot ?? throw new CommandException($"{a[1]} has drawn nothing");
                    using (var png = image.Encode(SKEncodedImageFormat.Png, 100))
                        File.WriteAllBytes(a[2], png.ToArray());
                    Say($"shot: {a[2]} {image.Width}x{image.Height}");
                    break;
                case "open": Open(Args(line, 2)); break;
                case "wait": Settle(int.Parse(Args(line, 2)[1], CultureInfo.InvariantCulture)); break;
                default: throw new CommandException("unknown command; commands: " + Usage);
            }
        }

        /// <summary>
        /// Creates a page of GarvaNia.Views by reflection and pushes it on the app's navigation, for
        /// the screens that no route reaches. An argument is a property path of GlobalVars.Guion
        /// (e.g. SubGuion.Regimen.Acciones), or the text itself for a string or number parameter.
        /// </summary>
        static void Open(string[] a)
        {
            var type = typeof(GarvaNia.App).Assembly.GetType("GarvaNia.Views." + a[1]);
            if (type == null || !typeof(Page).IsAssignableFrom(type)) throw new CommandException($"no page GarvaNia.Views.{a[1]}");
            string[] args = a.Length > 2 ? a[2].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
            var ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == args.Length)
                ?? throw new CommandException($"{a[1]} has no constructor of {args.Length} arguments");
            var values = ctor.GetParameters().Select((p, i) => p.ParameterType == typeof(string) || p.ParameterType.IsPrimitive
                ? Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)
                : args[i].Split('.').Aggregate((object)GarvaNia.GlobalVars.Guion, (o, n) => o?.GetType().GetProperty(n)?.GetValue(o)
                    ?? throw new CommandException($"GlobalVars.Guion has nothing at {args[i]}"))).ToArray();
            Watch(Leaf(app.MainPage).Navigation.PushAsync((Page)ctor.Invoke(values)));
        }

        static void Answer(string button)
        {
            if (alerts.Count == 0) throw new CommandException("no alert is shown");
            var alert = alerts[0];
            switch (alert)
            {
                case AlertArguments a when button == a.Accept: a.SetResult(true); break;
                case AlertArguments a when button == a.Cancel: a.SetResult(false); break;
                case ActionSheetArguments s when button == s.Cancel || button == s.Destruction || (s.Buttons?.Contains(button) ?? false): s.SetResult(button); break;
                case PromptArguments p when button == p.Cancel: p.SetResult(null); break;
                case PromptArguments p: p.SetResult(button == p.Accept ? p.InitialValue : button); break;
                default: throw new CommandException($"the alert has no button {button}");
            }
            alerts.RemoveAt(0);
        }

        /// <summary>The phone's back button: a popup, else the top modal page, else the navigation stack.</summary>
        static void Back()
        {
            var root = TopRoot();
            if (root is PopupPage popup)
            {
                var handler = popup.GetType().GetMethod("OnBackButtonPressed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                bool handled = handler.DeclaringType != typeof(Page) && popup.SendBackButtonPressed();
                if (!handled)
                    Watch(PopupNavigation.Instance.RemovePageAsync(popup));
                return;
            }
            // Where a phone would leave the app on an unhandled back press, this command raises an
            // error and the app stays where it is.
            if (!root.SendBackButtonPressed())
                throw new CommandException("nothing to go back to (the phone would leave the app)");
        }
    }
}
