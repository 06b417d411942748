// The device stand-in (stands in for the Android device and the Xamarin.Forms Android platform; a
// device and a renderer are not rebuilt). It runs a Xamarin.Forms app on one main thread, shows
// the page on top as text after each command and takes the user's commands, from a console or
// from C# (tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Travel.Stubs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace Travel.Stubs.Device
{
    public class Phone
    {
        readonly MainLoop loop;
        readonly ModalNavigation modals = new ModalNavigation();
        readonly List<object> dialogs = new List<object>();
        readonly List<string> events = new List<string>();
        List<Page> shown = new List<Page>();
        List<object> targets = new List<object>();
        Application app;

        /// <summary>
        /// The screen size is fixed at 360 by 640 here, while a real Android device reports its own
        /// display size.
        /// </summary>
        public const double ScreenWidth = 360, ScreenHeight = 640;

        /// <summary>Turns the phone on: its folder, its platform services, its main thread.</summary>
        public Phone(string folder)
        {
            DeviceState.Folder = folder;
            Directory.CreateDirectory(folder);
            DeviceState.Event += text => { lock (events) events.Add(text); };
            loop = new MainLoop(e => DeviceState.Raise("the app failed: " + e.GetBaseException().Message), ShowChanges);
            _ = HttpWatch.Instance;
            Xamarin.Forms.Device.PlatformServices = new PlatformServices(loop);
            Xamarin.Forms.Device.SetFlags(new List<string>());
            Xamarin.Forms.Device.Info = new ScreenInfo();
            Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<SystemResources>();
            // Alerts and action sheets are only queued here and drawn as text lines, the first one
            // at a time, while the Android platform shows them as dialogs the user answers on
            // screen.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => dialogs.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => dialogs.Add(args));
        }

        /// <summary>Runs work on the phone's main thread and waits until the app is still again.</summary>
        public string Run(Action work)
        {
            // Between two taps the phone has had time to collect what the app dropped (popped pages
            // and their weak MessagingCenter subscriptions).
            GC.Collect();
            GC.WaitForPendingFinalizers();
            loop.Enqueue(work);
            Settle();
            return Screen;
        }

        /// <summary>Starts the app as the platform does: hooks its navigation, then OnStart.</summary>
        public void Load(Application application)
        {
            app = application;
            app.NavigationProxy.Inner = modals;
            app.PropertyChanged += (s, e) => { if (e.PropertyName == "MainPage") modals.Clear(); };
            app.SendStart();
        }

        void Settle()
        {
            var quietSince = DateTime.UtcNow;
            var give_up = DateTime.UtcNow.AddSeconds(20);
            while (DateTime.UtcNow < give_up)
            {
                if (!loop.Idle || !HttpWatch.Instance.Quiet)
                    quietSince = DateTime.UtcNow;
                else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(100))
                    break;
                Thread.Sleep(5);
            }
        }

        Page Top => modals.ModalStack.LastOrDefault() ?? app?.MainPage;

        /// <summary>The chain of pages on screen, from the root to the page the user sees.</summary>
        static List<Page> Chain(Page page)
        {
            var chain = new List<Page>();
            while (page != null)
            {
                chain.Add(page);
                page = page is NavigationPage nav ? nav.CurrentPage : page is FlyoutPage flyout ? flyout.Detail : null;
            }
            return chain;
        }

        /// <summary>Sends Disappearing to the pages that left the screen and Appearing to those that came on.</summary>
        void ShowChanges()
        {
            if (app == null)
                return;
            var now = Chain(Top);
            // What is on screen has a platform: its alerts can show.
            foreach (var page in now.Concat(PopupNavigation.Instance.PopupStack).Concat(now.OfType<FlyoutPage>().Select(f => f.Flyout)))
                page.IsPlatformEnabled = true;
            foreach (var page in Enumerable.Reverse(shown).Except(now))
                ((IPageController)page).SendDisappearing();
            var before = shown;
            shown = now;
            foreach (var page in now.Except(before))
                ((IPageController)page).SendAppearing();
        }

        public string Screen
        {
            get
            {
                string text = null;
                loop.Invoke(() => text = Draw());
                return text;
            }
        }

        string Draw()
        {
            var screen = new ScreenWriter();
            targets = screen.Targets;
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            Page page = popup ?? (Page)Chain(Top).LastOrDefault();
            if (page == null)
                return "(no app)\n";
            if (popup == null && Top is FlyoutPage flyout && flyout.IsPresented)
                page = flyout.Flyout;
            screen.Page(page, popup == null && page.Parent is NavigationPage);
            var dialog = dialogs.FirstOrDefault();
            if (dialog is AlertArguments alert)
                screen.Line("ALERT " + alert.Title + ": " + alert.Message + "  [" + string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)) + "]");
            if (dialog is ActionSheetArguments sheet)
                screen.Line("SHEET " + sheet.Title + "  [" + string.Join(" | ", sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => !string.IsNullOrEmpty(b))) + "]");
            lock (events)
            {
                foreach (var e in events)
                    screen.Line("DEVICE " + e);
                events.Clear();
            }
            return screen.ToString();
        }

        object Target(int number)
        {
            if (number < 1 || number > targets.Count)
                throw new ArgumentException("There is no item " + number + " on the screen.");
            return targets[number - 1];
        }

        /// <summary>The number of the first item on screen whose text contains the given text.</summary>
        public int Find(string text)
        {
            foreach (var line in Screen.Split('\n'))
                if (line.StartsWith("[") && line.Contains(text))
                    return int.Parse(line.Substring(1, line.IndexOf(']') - 1));
            throw new ArgumentException("Nothing on the screen shows \"" + text + "\".");
        }

        public string Tap(string text) => Tap(Find(text));
        public string Type(string text, string value) => Type(Find(text), value);
        public string Pick(string text, string item) => Pick(Find(text), item);

        public string Tap(int number)
        {
            var target = Target(number);
            return Run(() => Tap(target));
        }

        void Tap(object target)
        {
            switch (target)
            {
                case Button button: ((IButtonController)button).SendClicked(); break;
                case ToolbarItem item: ((IMenuItemController)item).Activate(); break;
                case ScreenWriter.Row row: row.List.NotifyRowTapped(row.Index, row.Cell); break;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
                case View view:
                    for (Element e = view; e != null; e = e.Parent)
                        if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                        {
                            foreach (var tap in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                                tap.SendTapped(v);
                            return;
                        }
                    if (PopupNavigation.Instance.PopupStack.LastOrDefault() is PopupPage popup && view.Parent == popup)
                        popup.SendBackgroundClick();
                    break;
            }
        }

        public string Type(int number, string value)
        {
            var input = Target(number) as InputView ?? throw new ArgumentException("Item " + number + " takes no text.");
            return Run(() => input.Text = value);
        }

        public string Pick(int number, string item)
        {
            var picker = Target(number) as Picker ?? throw new ArgumentException("Item " + number + " is no picker.");
            if (!picker.Items.Contains(item))
                throw new ArgumentException("The picker has no " + item + ".");
            return Run(() => picker.SelectedIndex = picker.Items.IndexOf(item));
        }

        public string MapTap(int number, double latitude, double longitude)
        {
            var map = Target(number) as Map ?? throw new ArgumentException("Item " + number + " is no map.");
            return Run(() => map.SendMapClicked(new Position(latitude, longitude)));
        }

        public string Answer(string button)
        {
            var dialog = dialogs.FirstOrDefault() ?? throw new ArgumentException("No alert is open.");
            return Run(() => Answer(dialog, button));
        }

        void Answer(object dialog, string button)
        {
            dialogs.Remove(dialog);
            if (dialog is AlertArguments alert)
                alert.SetResult(button == alert.Accept);
            else
                ((ActionSheetArguments)dialog).SetResult(button);
        }

        public string Back() => Run(() =>
        {
            if (dialogs.Count > 0)
                Answer(dialogs[0], null);
            else if (PopupNavigation.Instance.PopupStack.LastOrDefault() is PopupPage popup)
            {
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.RemovePageAsync(popup);
            }
            else if (modals.ModalStack.LastOrDefault() is Page modal)
            {
                if (!modal.SendBackButtonPressed())
                    app.MainPage.Navigation.PopModalAsync();
            }
            else
                app.MainPage.SendBackButtonPressed();
        });

        public string Menu() => Run(() =>
        {
            if (app.MainPage is FlyoutPage flyout)
                flyout.IsPresented = !flyout.IsPresented;
        });

        public string Wait(double seconds)
        {
            loop.Advance(TimeSpan.FromSeconds(seconds), Settle);
            return Run(() => { });
        }

        public string Sleep() => Run(() => app.SendSleep());
        public string Resume() => Run(() => app.SendResume());
        public string Gps(double latitude, double longitude) => Run(() => { DeviceState.Latitude = latitude; DeviceState.Longitude = longitude; });
        public string Online(bool connected) => Run(() => DeviceState.IsConnected = connected);
        public string Photo(string path) => Run(() => DeviceState.PhotoPath = path);

        public void Quit()
        {
            loop.Stop();
        }

        /// <summary>One command as the user types it; returns the screen after it.</summary>
        public string Command(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string Rest(int from) => string.Join(" ", words.Skip(from));
            try
            {
                switch (words.FirstOrDefault())
                {
                    case null: return Screen;
                    case "tap": return Tap(int.Parse(words[1]));
                    case "type": return Type(int.Parse(words[1]), Rest(2));
                    case "pick": return Pick(int.Parse(words[1]), Rest(2));
                    case "answer": return Answer(Rest(1));
                    case "back": return Back();
                    case "menu": return Menu();
                    case "map": return MapTap(int.Parse(words[1]), double.Parse(words[2]), double.Parse(words[3]));
                    case "wait": return Wait(double.Parse(words[1]));
                    case "sleep": return Sleep();
                    case "resume": return Resume();
                    case "gps": return Gps(double.Parse(words[1]), double.Parse(words[2]));
                    case "offline": return Online(false);
                    case "online": return Online(true);
                    case "photo": return Photo(Rest(1));
                    default: return "Commands: tap N, type N TEXT, pick N ITEM, answer BUTTON, back, menu, map N LAT LON, wait SECONDS, sleep, resume, gps LAT LON, offline, online, photo PATH, quit\n";
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is InvalidCastException)
            {
                return e.Message + "\n";
            }
        }

        /// <summary>Reads commands until quit or the end of input, printing the screen after each.</summary>
        public void RunConsole(TextReader input, TextWriter output)
        {
            output.Write(Run(() => { }));
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                output.Write(Command(line));
                output.Flush();
            }
            Quit();
        }
    }
}
