// Stand-in for the phone's screen and touch input: shows the app's current page as text, each
// element that can be tapped or typed into numbered, and takes commands: type N TEXT, tap N,
// back, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TORDARIX;
using TORDARIX.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    /// <summary>
    /// Runs the app as a phone with a text screen. Start sets up the main loop, answers alerts,
    /// stores settings and creates App. Each Execute runs a tap, typed text or back press on that
    /// loop, then Show lays out the current page and walks its elements to rebuild the screen text
    /// and the numbered targets. The on-screen numbers are positions in targets counted from 1, so
    /// each number holds only until the next Show.
    /// </summary>
    public class Phone
    {
        static readonly Rectangle ScreenBounds = new Rectangle(0, 0, 360, 640);
        readonly TextWriter output;
        readonly List<Target> targets = new List<Target>();
        readonly StringBuilder screen = new StringBuilder();
        MainLoop loop;
        Page shown;

        class Target
        {
            public Action Tap;
            public Action<string> Type;
        }

        public Phone(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>The screen as last shown.</summary>
        public string Screen => screen.ToString();

        /// <summary>
        /// Does the platform's part, as a phone starts the app: a push token on first start, the
        /// platform's name, then App, whose MainPage is shown.
        /// </summary>
        public void Start()
        {
            loop = Platform.Init();
            // Every alert is answered at once, with the accept choice when there is one, where a
            // phone waits for the user to pick.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                output.WriteLine($"** Alert: {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
                alert.SetResult(alert.Accept != null);
            });
            if (string.IsNullOrEmpty(Settings.DeviceToken))
                Settings.DeviceToken = Guid.NewGuid().ToString();
            Settings.OS = Device.RuntimePlatform;
            loop.Run(() => new App());
            Show();
        }

        public void Stop()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        }

        /// <summary>Runs one command; false at quit.</summary>
        public bool Execute(string command)
        {
            var words = command.Trim().Split(' ', 3);
            var target = words.Length > 1 && int.TryParse(words[1], out var n) && n >= 1 && n <= targets.Count ? targets[n - 1] : null;
            switch (words[0])
            {
                case "quit":
                    return false;
                case "back":
                    loop.Run(() => Application.Current.MainPage.SendBackButtonPressed());
                    break;
                case "tap" when target?.Tap != null:
                    loop.Run(target.Tap);
                    break;
                case "type" when target?.Type != null && words.Length == 3:
                    try
                    {
                        loop.Run(() => target.Type(words[2]));
                    }
                    catch (FormatException)
                    {
                        output.WriteLine("?? a date is typed as yyyy-MM-dd, a time as HH:mm");
                        return true;
                    }
                    break;
                default:
                    output.WriteLine("?? commands: type N TEXT, tap N, back, quit");
                    return true;
            }
            Show();
            return true;
        }

        void Show()
        {
            var main = Application.Current.MainPage;
            var current = (main as NavigationPage)?.CurrentPage ?? main;
            if (current != shown)
            {
                var hidden = shown;
                shown = current;
                // Appearing and Disappearing are raised here by hand when the current page
                // changes, where Xamarin.Forms' platform renderers raise them as pages come and
                // go.
                loop.Run(() =>
                {
                    hidden?.SendDisappearing();
                    main.IsPlatformEnabled = current.IsPlatformEnabled = true;
                    main.Layout(ScreenBounds);
                    current.Layout(ScreenBounds);
                    current.SendAppearing();
                });
            }
            targets.Clear();
            screen.Clear().AppendLine($"=== {current.Title} ===");
            Visit(current);
            output.Write(screen);
        }

        int Add(Action tap, Action<string> type = null)
        {
            targets.Add(new Target { Tap = tap, Type = type });
            return targets.Count;
        }

        void Line(string text) => screen.AppendLine(Regex.Replace(text.TrimEnd(), "[\uE000-\uF8FF]", m => $"<icon {(int)m.Value[0]:X4}>"));

        static TapGestureRecognizer Tapper(Element element) =>
            (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        static string Text(Label label) => label.FormattedText?.ToString() ?? label.Text;

        /// <summary>The texts shown inside an element, in order, on one line.</summary>
        static IEnumerable<string> Texts(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return Enumerable.Empty<string>();
            if (element is Label label)
                return string.IsNullOrEmpty(Text(label)) ? Enumerable.Empty<string>() : new[] { Text(label) };
            return element.LogicalChildren.SelectMany(Texts);
        }

        void Visit(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            var tapper = Tapper(element);
            switch (element)
            {
                case View view when tapper != null:
                    var number = Add(() => tapper.SendTapped(view));
                    Line($"[{number}] {string.Join(" ", Texts(view))}");
                    return;
                case Label label:
                    if (!string.IsNullOrEmpty(Text(label)))
                        Line(Text(label));
                    return;
                case Entry entry:
                    var shownText = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    Line($"[{Add(null, text => entry.Text = text)}] {entry.Placeholder}: {shownText}");
                    return;
                case Switch toggle:
                    Line($"[{Add(() => toggle.IsToggled = !toggle.IsToggled)}] Switch: {(toggle.IsToggled ? "on" : "off")}");
                    return;
                case DatePicker date:
                    Line($"[{Add(null, text => date.Date = DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture))}] Date: {date.Date:yyyy-MM-dd}");
                    return;
                case TimePicker time:
                    Line($"[{Add(null, text => time.Time = TimeSpan.ParseExact(text, @"hh\:mm", CultureInfo.InvariantCulture))}] Time: {time.Time:hh\\:mm}");
                    return;
                case Button button:
                    Line($"[{Add(button.SendClicked)}] ({button.Text})");
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Line("(busy...)");
                    return;
                case WebView web:
                    Line($"WebView: {(web.Source as HtmlWebViewSource)?.Html}");
                    return;
                case ListView list:
                    VisitRows(list);
                    return;
            }
            foreach (var child in element.LogicalChildren.ToList())
                Visit(child);
        }

        void VisitRows(ListView list)
        {
            var rows = list.TemplatedItems;
            for (var index = 0; index < rows.Count; index++)
            {
                if (!(rows[index] is ViewCell cell) || cell.View == null)
                    continue;
                var row = index;
                var before = targets.Count;
                var at = screen.Length;
                Visit(cell.View);
                if (targets.Count > before)
                    continue;
                screen.Length = at;
                Line($"[{Add(() => list.NotifyRowTapped(row, cell))}] {string.Join(" | ", Texts(cell.View))}");
            }
        }
    }
}
