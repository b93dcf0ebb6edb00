// Stand-in for the phone: no Android or iOS platform runs here, so this console device does the
// platform's part for Xamarin.Forms. It runs everything on one loop, shows the current page as
// text, sends pages Appearing/Disappearing as a phone does, shows alerts and action sheets, loads
// web views, takes taps and typing, and is the device's push receiver.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Brivaza.Host
{
    /// <summary>An alert or action sheet waiting for the user's answer.</summary>
    public class Dialog
    {
        /// <summary>
        /// Copied from the Forms alert or sheet arguments; Accept, Cancel and Destruction may be
        /// null.
        /// </summary>
        public string Title, Message, Accept, Cancel, Destruction;
        public string[] Buttons = new string[0];
        /// <summary>
        /// Exactly one of Alert and Sheet is set. Reply uses whichever is set to decide how to
        /// check an answer and which result to complete.
        /// </summary>
        internal AlertArguments Alert;
        internal ActionSheetArguments Sheet;

        /// <summary>
        /// An alert lists accept then cancel; a sheet lists destruction, its buttons, then cancel,
        /// with nulls dropped. For example: ALERT Chat: Message not sent [OK].
        /// </summary>
        public override string ToString() => Alert != null
            ? $"ALERT {Title}: {Message} [{string.Join(" / ", new[] { Accept, Cancel }.Where(b => b != null))}]"
            : $"SHEET {Title}: [{string.Join(" / ", new[] { Destruction }.Concat(Buttons).Concat(new[] { Cancel }).Where(b => b != null))}]";
    }

    /// <summary>One thing shown on the screen that a command can name.</summary>
    public class Item
    {
        /// <summary>
        /// Starts at 1 in printed order and is renumbered on every Show, so a number holds only for
        /// the screen just printed.
        /// </summary>
        public int Number;
        public string Kind, Name, Text;
        /// <summary>
        /// The element, page, toolbar item or cell that a command acts on.
        /// </summary>
        public object Target;
        /// <summary>
        /// Set only for rows. List, Group, InGroup and Cell are what NotifyRowTapped needs, and Row
        /// counts rows across all groups.
        /// </summary>
        public ListView List;
        public int Group, Row, InGroup;
        public Cell Cell;

        /// <summary>
        /// For example: #3 button btnSend: Send.
        /// </summary>
        public override string ToString() => $"#{Number} {Kind}{(Name != null ? " " + Name : "")}: {Text}";
    }

    /// <summary>
    /// The phone. Create it, call Start with the app's constructor, then call the command methods or
    /// Run("command line"). Each command runs on the phone's loop and returns once the app is idle.
    /// </summary>
    public class Phone
    {
        /// <summary>
        /// Defaults to TextWriter.Null, so a phone created without output prints nothing.
        /// </summary>
        public TextWriter Output;
        /// <summary>How long the loop waits for more work once nothing is outstanding.</summary>
        public TimeSpan QuietTime = TimeSpan.FromMilliseconds(150);
        /// <summary>Upper bound on waiting for outstanding async work (HTTP calls and the like).</summary>
        public TimeSpan MaxWait = TimeSpan.FromSeconds(20);
        /// <summary>When set, answers each alert or sheet as it appears (tests).</summary>
        public Func<Dialog, string> AutoAnswer;

        /// <summary>
        /// Set in Start, on the loop.
        /// </summary>
        public Application App { get; private set; }
        public List<Dialog> Dialogs { get; } = new List<Dialog>();
        /// <summary>
        /// Dialogs are answered oldest first.
        /// </summary>
        public Dialog PendingDialog => Dialogs.FirstOrDefault();
        /// <summary>
        /// Replaced as a whole by each Show.
        /// </summary>
        public List<Item> Items { get; private set; } = new List<Item>();
        /// <summary>
        /// Set by the quit command or by the app's QuitApplication.
        /// </summary>
        public bool Quit { get; private set; }

        readonly Loop loop;
        /// <summary>
        /// Pages that were sent Appearing and not yet Disappearing. After each work item it is
        /// compared with Chain to find pages that came or went.
        /// </summary>
        List<Page> shown = new List<Page>();
        /// <summary>
        /// The Source URL last acted on for each web view, so a load starts only when a view's
        /// Source changes.
        /// </summary>
        readonly Dictionary<WebView, string> webSource = new Dictionary<WebView, string>();
        /// <summary>
        /// The status code and a short text extract of each view's last load, as Show prints them.
        /// </summary>
        readonly Dictionary<WebView, string> webText = new Dictionary<WebView, string>();
        /// <summary>
        /// The address each view reached, after redirects.
        /// </summary>
        readonly Dictionary<WebView, string> webUrl = new Dictionary<WebView, string>();
        readonly HttpClient http = new HttpClient();
        /// <summary>
        /// Loads in flight; Pump keeps waiting while this is above zero.
        /// </summary>
        int webLoads;
        /// <summary>Where the phone keeps its files (Properties.json, Device.json, Storage): beside the app's settings.</summary>
        static string DataFolder => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

        public Phone(TextWriter output = null)
        {
            // Output is never null afterwards, so it can be written to without checks.
            Output = output ?? TextWriter.Null;
            loop = new Loop(this);
        }

        /// <summary>Sets up the platform, creates the app, shows its main page and starts it.</summary>
        public void Start(Func<Application> createApp)
        {
            // Device.PlatformServices has to be in place before the app is created, since Forms
            // reaches the platform through Device.
            Device.PlatformServices = new PlatformServices(this);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            // Application.Properties load and save through PropertiesFile, so saved values carry
            // over to the next run.
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(Path.Combine(DataFolder, "Properties.json")));
            // DisplayAlert and DisplayActionSheet send these messages and then wait on their
            // arguments' result, which only Reply sets.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => OnDialog(new Dialog
            { Title = a.Title, Message = a.Message, Accept = a.Accept, Cancel = a.Cancel, Alert = a }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => OnDialog(new Dialog
            { Title = a.Title, Cancel = a.Cancel, Destruction = a.Destruction, Buttons = a.Buttons?.ToArray() ?? new string[0], Sheet = a }));
            // Launches are printed by OnLaunch.
            Xamarin.Essentials.Launcher.Opened += OnLaunch;
            // Creating and starting the app inside Do runs its constructor and OnStart on the
            // loop, so awaits there resume on the loop. Passing true lets an alert raised at start
            // stay pending.
            Do(() =>
            {
                App = createApp();
                // Set before SendStart, so code that reads Application.Current in OnStart finds
                // this app.
                Application.Current = App;
                App.SendStart();
            }, true);
        }

        /// <summary>Drops this phone's subscriptions (tests that start several phones).</summary>
        public void Stop()
        {
            // Unsubscribing uses the same sender and argument types as the subscriptions in Start.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            Xamarin.Essentials.Launcher.Opened -= OnLaunch;
        }

        void OnLaunch(string uri) => Output.WriteLine("launcher opens " + uri);

        // ---- commands ----

        public const string Help = @"commands (NAME = x:Name, shown text, or #number from the screen):
  show                      the screen again
  type NAME TEXT            type into an entry or editor
  tap NAME                  tap a button, image button, tile, tappable label, toolbar item, tab, row, radio, check box
  pick NAME INDEX           choose item INDEX of a picker
  date NAME yyyy-MM-dd      set a date picker
  select LIST ROW           tap row ROW of a list (rows numbered as shown)
  check NAME                check a radio button, toggle a check box or switch
  menu                      open or close the flyout menu
  back                      the back button (dismisses an alert, pops a modal or pushed page)
  answer TEXT               answer the alert (its button text) or action sheet (button text or index)
  nav URL                   the page's web view reaches URL
  push TITLE | BODY         a push message arrives
  quit";

        /// <summary>Runs one command line and writes what follows to Output. Returns false on quit.</summary>
        public bool Run(string line)
        {
            // A null line, as at the end of input, counts as quit.
            line = (line ?? "quit").Trim();
            if (line.Length == 0) return true;
            // The command word is matched in any case; the rest of the line keeps its case.
            string cmd = line.Split(' ')[0].ToLowerInvariant();
            string rest = line.Substring(cmd.Length).Trim();
            try
            {
                switch (cmd)
                {
                    case "show": break;
                    // For example, "type txtMessage hello there" types "hello there" into
                    // txtMessage.
                    case "type": Type(First(rest, out var text), text); break;
                    case "tap": Tap(rest); break;
                    // Only PhoneException is caught below, so an index that is not a number
                    // reaches Run's caller as a FormatException.
                    case "pick": Pick(First(rest, out var idx), int.Parse(idx)); break;
                    case "date": SetDate(First(rest, out var d), DateTime.ParseExact(d, "yyyy-MM-dd", null)); break;
                    case "select": Select(First(rest, out var row), int.Parse(row)); break;
                    case "check": Check(rest); break;
                    case "menu": Menu(); break;
                    case "back": Back(); break;
                    case "nav": Navigated(rest); break;
                    case "answer": Answer(rest); break;
                    case "push":
                        // Only the text between the first and second '|' is the body: "a | b | c"
                        // gives title "a" and body "b".
                        var parts = rest.Split('|');
                        Push(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : "");
                        break;
                    case "quit":
                        // Quit sends OnSleep first, and it may do so even while a dialog is
                        // pending.
                        Do(() => App.SendSleep(), true);
                        Quit = true;
                        return false;
                    default: throw new PhoneException("unknown command " + cmd);
                }
            }
            catch (PhoneException e) { Output.WriteLine("? " + e.Message); }
            // The screen is printed after every command, including one that failed with a message.
            Output.Write(Show());
            return !Quit;
        }

        /// <summary>
        /// Splits at the first space. "pickerMode 2" returns "pickerMode" with rest "2"; with no
        /// space, the whole string comes back and rest is empty.
        /// </summary>
        static string First(string s, out string rest)
        {
            int i = s.IndexOf(' ');
            rest = i < 0 ? "" : s.Substring(i + 1).Trim();
            return i < 0 ? s : s.Substring(0, i);
        }

        public void Type(string name, string text) => Act(name, it =>
        {
            // InputView covers both Entry and Editor.
            if (it.Target is InputView input) input.Text = text;
            else if (it.Target is SearchBar bar) bar.Text = text;
            else throw new PhoneException(name + " takes no text");
        });

        public void Tap(string name) => Act(name, it =>
        {
            switch (it.Target)
            {
                // SendClicked raises Clicked and runs the button's Command, as a real tap does.
                case Button b: ((IButtonController)b).SendClicked(); break;
                case ImageButton ib: ((IButtonController)ib).SendClicked(); break;
                case ToolbarItem ti: ((IMenuItemController)ti).Activate(); break;
                // A tab's target is its child page. Making it current changes the parent's page,
                // and the next UpdateShown sends Appearing to it.
                case Page tab when it.Kind == "tab": ((MultiPage<Page>)tab.Parent).CurrentPage = tab; break;
                case FlyoutPage f: f.IsPresented = !f.IsPresented; break;
                case RadioButton r: r.IsChecked = true; break;
                case CheckBox c: c.IsChecked = !c.IsChecked; break;
                // Only cells listed as rows carry List; any other cell falls through to the error.
                case Cell _ when it.List != null: SelectRow(it); break;
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    // The recognizers are copied first, so a handler may change the list while
                    // taps are sent.
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(v);
                    break;
                default: throw new PhoneException(name + " cannot be tapped");
            }
        });

        public void Pick(string name, int index) => Act(name, it =>
        {
            if (!(it.Target is Picker p)) throw new PhoneException(name + " is no picker");
            // -1 clears the selection; anything below -1 or past the last item is refused.
            if (index < -1 || index >= p.Items.Count) throw new PhoneException("no item " + index + " in " + name);
            p.SelectedIndex = index;
        });

        public void SetDate(string name, DateTime date) => Act(name, it =>
        {
            if (!(it.Target is DatePicker p)) throw new PhoneException(name + " is no date picker");
            p.Date = date;
        });

        public void Check(string name) => Act(name, it =>
        {
            if (it.Target is RadioButton r) r.IsChecked = true;
            else if (it.Target is CheckBox c) c.IsChecked = !c.IsChecked;
            else if (it.Target is Switch s) s.IsToggled = !s.IsToggled;
            else throw new PhoneException(name + " cannot be checked");
        });

        /// <summary>Taps row number `row` (as numbered by Show, counting across groups) of a list.</summary>
        public void Select(string listName, int row) => Act(listName, it =>
        {
            var list = it.Target as ListView ?? throw new PhoneException(listName + " is no list");
            // Row numbers come from the Show that Find has just run, so they match the printed
            // screen.
            var r = Items.FirstOrDefault(x => x.List == list && x.Kind == "row" && x.Row == row)
                ?? throw new PhoneException("no row " + row + " in " + listName);
            SelectRow(r);
        });

        /// <summary>
        /// NotifyRowTapped selects the row and raises ItemTapped, as a finger tap would.
        /// </summary>
        static void SelectRow(Item r) => r.List.NotifyRowTapped(r.Group, r.InGroup, r.Cell);

        /// <summary>Opens or closes the flyout (the ☰ button).</summary>
        public void Menu() => Do(() =>
        {
            // Toggles the outermost FlyoutPage in the chain.
            var flyout = Chain().OfType<FlyoutPage>().FirstOrDefault() ?? throw new PhoneException("no menu here");
            flyout.IsPresented = !flyout.IsPresented;
        });

        /// <summary>The phone's back button: dismisses a dialog, else lets the pages pop.</summary>
        public void Back() => Do(() =>
        {
            // With a dialog pending, back answers it with Cancel. A null Cancel gives false to an
            // alert and null to a sheet.
            if (PendingDialog != null) { Reply(PendingDialog, PendingDialog.Cancel); return; }
            var top = App.NavigationProxy.ModalStack.LastOrDefault() ?? App.MainPage;
            // SendBackButtonPressed returns false when no page handled the press, as at the root
            // of a navigation stack.
            if (!top.SendBackButtonPressed()) Output.WriteLine("(back: the app would close)");
        }, true);

        /// <summary>The current page's web view reaches `url` (a link or a redirect).</summary>
        public void Navigated(string url) => Do(() =>
        {
            // Uses the first web view in the current screen's content.
            var web = Views(Screen()).OfType<WebView>().FirstOrDefault() ?? throw new PhoneException("no web view here");
            LoadWeb(web, url);
        });

        /// <summary>Answers the pending alert (its accept or cancel text) or sheet (a button text).</summary>
        public void Answer(string text) => Do(() =>
        {
            var d = PendingDialog ?? throw new PhoneException("no alert to answer");
            // Empty text means Accept, or Cancel when there is no Accept.
            Reply(d, string.IsNullOrEmpty(text) ? (d.Accept ?? d.Cancel) : text);
        }, true);

        /// <summary>The device's push receiver gets a message: it is stored for the current student.</summary>
        public void Push(string title, string body) => Do(async () =>
        {
            // This is the Brivaza App's database, not this phone's App property.
            var db = Brivaza.App.Database;
            var stored = await db.GetPushNotificationMessagesAllAsync();
            // IDs continue from the largest stored: with 1, 2 and 5 stored, the new message gets
            // 6; an empty table starts at 1.
            await db.SavePushNotificationMessagesAsync(new PushNotificationMessages
            {
                PushNotificationMessageID = stored.Count == 0 ? 1 : stored.Max(m => m.PushNotificationMessageID) + 1,
                Title = title,
                Body = body,
                SendAt = DateTime.Now,
                StudentID = SessionHelpers.CurrentStudentsID
            });
            Output.WriteLine("push received: " + title);
        });

        /// <summary>Runs an action on the loop, then pumps until the app is idle.</summary>
        public void Do(Action action) => Do(action, false);

        /// <summary>
        /// Start, Back, Answer and quit pass true so they can run while a dialog waits. Other
        /// commands are refused until the dialog is answered.
        /// </summary>
        void Do(Action action, bool duringDialog)
        {
            if (Dialogs.Count > 0 && !duringDialog)
                throw new PhoneException("answer the alert first: " + PendingDialog);
            PhoneException failed = null;
            // Posted rather than run here, so the action runs inside Pump with the loop as the
            // current context.
            loop.Post(_ =>
            {
                // Only PhoneException is carried out and thrown again after pumping; Pump prints
                // any other exception.
                try { action(); }
                catch (PhoneException e) { failed = e; }
            }, null);
            Pump();
            if (failed != null) throw failed;
            // Runs after every command, so a student who has just signed in gets registered.
            RegisterDevice();
        }

        Item Find(string name)
        {
            // Show refreshes Items, so names and numbers match the current screen.
            Show();
            name = name.Trim();
            // Tries these in order: exact x:Name, number with or without "#", shown text in any
            // case, then name in any case. The first match wins, so when two items show the same
            // text, the one printed higher is taken.
            var it = Items.FirstOrDefault(x => x.Name == name)
                ?? Items.FirstOrDefault(x => "#" + x.Number == name || x.Number.ToString() == name)
                ?? Items.FirstOrDefault(x => string.Equals(x.Text, name, StringComparison.OrdinalIgnoreCase))
                ?? Items.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            return it ?? throw new PhoneException("nothing named " + name + " on this screen");
        }

        void Act(string name, Action<Item> act)
        {
            var it = Find(name);
            // The lookup runs on the calling thread; the action runs on the loop.
            Do(() => act(it));
        }

        // ---- the loop ----

        /// <summary>Runs posted work until the app is idle (or waits on the user).</summary>
        public void Pump()
        {
            // While pumping, the loop is the current context, so awaits in app code post their
            // continuations into the queue.
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(loop);
            // Owner marks this thread, so Send and IsInvokeRequired treat work on it as already on
            // the loop.
            loop.Owner = Thread.CurrentThread;
            // Each Pump call gets its own deadline.
            var deadline = DateTime.UtcNow + MaxWait;
            try
            {
                while (true)
                {
                    if (!loop.Queue.TryTake(out var work))
                    {
                        // With a dialog pending, pumping stops once the queue is empty, since the
                        // app is waiting on the answer.
                        if (Dialogs.Count > 0) break;
                        // While async void work or web loads are still running and the deadline is
                        // ahead, the loop polls every 50 ms. Otherwise it waits QuietTime once and
                        // stops if nothing arrives. With the defaults, an idle app returns after
                        // 150 ms of quiet, and a hung request is abandoned after 20 s.
                        bool busy = (loop.Outstanding > 0 || webLoads > 0) && DateTime.UtcNow < deadline;
                        if (!loop.Queue.TryTake(out work, busy ? TimeSpan.FromMilliseconds(50) : QuietTime))
                        {
                            if (busy) continue;
                            break;
                        }
                    }
                    // An exception from app work is printed with its type name, and the loop goes
                    // on.
                    try { work.Item1(work.Item2); }
                    catch (Exception e) { Output.WriteLine("! " + e.GetType().Name + ": " + e.Message); }
                    // After each work item, pages that came or went get Appearing or Disappearing.
                    try { UpdateShown(); }
                    catch (Exception e) { Output.WriteLine("! " + e.GetType().Name + ": " + e.Message); }
                }
            }
            finally
            {
                // The calling thread's context is restored, so it is left as it was found.
                loop.Owner = null;
                SynchronizationContext.SetSynchronizationContext(old);
            }
        }

        /// <summary>
        /// Used by timers and BeginInvokeOnMainThread from other threads; the work waits for the
        /// next Pump.
        /// </summary>
        internal void Post(Action a) => loop.Post(_ => a(), null);

        // ---- what is shown ----

        /// <summary>The pages a phone has on screen: the top modal page or the main page, down to the current leaf.</summary>
        public List<Page> Chain()
        {
            var list = new List<Page>();
            // A modal page covers the main page, so only the top modal's chain is on screen.
            Page p = App?.NavigationProxy.ModalStack.LastOrDefault() ?? App?.MainPage;
            while (p != null)
            {
                list.Add(p);
                switch (p)
                {
                    case NavigationPage n: p = n.CurrentPage; break;
                    case MultiPage<Page> m: p = m.CurrentPage; break;
                    // An open flyout is listed before the detail, so both count as shown and both
                    // get Appearing.
                    case FlyoutPage f: if (f.IsPresented) list.Add(f.Flyout); p = f.Detail; break;
                    default: p = null; break;
                }
            }
            return list;
        }

        /// <summary>The page whose content is on screen (the open flyout, else the leaf page).</summary>
        public Page Screen()
        {
            var chain = Chain();
            // While the flyout is open, its page is the screen, even though the detail stays in
            // the chain.
            return chain.OfType<FlyoutPage>().FirstOrDefault(f => f.IsPresented)?.Flyout ?? chain.LastOrDefault();
        }

        void UpdateShown()
        {
            var now = Chain();
            // Leaving pages get Disappearing innermost first.
            var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var come = now.Where(p => !shown.Contains(p)).ToList();
            shown = now;
            foreach (var p in gone) p.SendDisappearing();
            // IsPlatformEnabled is set on every new page before any of them gets Appearing, and
            // Appearing goes outermost first.
            foreach (var p in come) p.IsPlatformEnabled = true;
            foreach (var p in come) p.SendAppearing();
            var screen = Screen();
            if (screen == null) return;
            // A web view loads again only when its Source URL differs from the one recorded;
            // inline HTML sources are never fetched.
            foreach (var web in Views(screen).OfType<WebView>())
                if (web.Source is UrlWebViewSource u && u.Url != null && (!webSource.TryGetValue(web, out var s) || s != u.Url))
                {
                    webSource[web] = u.Url;
                    LoadWeb(web, u.Url);
                }
        }

        async void LoadWeb(WebView web, string url)
        {
            var controller = (IWebViewController)web;
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            // Navigating goes out first. A handler that sets Cancel stops the load, and Navigated
            // is then never sent.
            controller.SendNavigating(navigating);
            if (navigating.Cancel) return;
            var result = WebNavigationResult.Success;
            // Raised before the first await, so Pump keeps waiting for this load.
            webLoads++;
            try
            {
                // Other schemes are not fetched; they report Success with no text.
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    var reply = await http.GetAsync(url);
                    // After redirects, the final address replaces url, and Navigated reports that
                    // address.
                    url = reply.RequestMessage.RequestUri.ToString();
                    string html = await reply.Content.ReadAsStringAsync();
                    // Removes script and style blocks with their content, then every other tag.
                    // For example, "<p>Hi <b>there</b></p>" ends as "Hi there" once whitespace is
                    // collapsed.
                    string text = Regex.Replace(Regex.Replace(html, "<(script|style)[^>]*>.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]+>", " ");
                    text = System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "\\s+", " ").Trim());
                    // For example, "200 Welcome" when the status is 200; text over 200 characters
                    // is cut and ends in "...".
                    webText[web] = (int)reply.StatusCode + " " + (text.Length > 200 ? text.Substring(0, 200) + "..." : text);
                    // A non-success status still keeps the text but reports Failure.
                    if (!reply.IsSuccessStatusCode) result = WebNavigationResult.Failure;
                }
            }
            catch (Exception e)
            {
                webText[web] = "failed: " + e.Message;
                result = WebNavigationResult.Failure;
            }
            finally { webLoads--; }
            // TryAdd keeps the Source URL that UpdateShown recorded, so a redirect does not start
            // another load. For a view reached only through nav, it records the final URL.
            webSource.TryAdd(web, url);
            webUrl[web] = url;
            // Navigated is raised after the fetch; the awaits resumed on the loop, so handlers run
            // there.
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, result));
        }

        /// <summary>The screen as text; also renumbers the items commands can name.</summary>
        public string Show()
        {
            var sb = new StringBuilder();
            var items = new List<Item>();
            var names = new Dictionary<object, string>();
            var chain = Chain();
            var screen = Screen();
            // With nothing on screen, Items keeps its old list.
            if (screen == null) return "(no page)\n";
            // Items are numbered in the order they are printed, so the numbers match what the user
            // reads.
            void Add(string kind, string name, string text, object target, Action<Item> more = null, string indent = "")
            {
                var it = new Item { Number = items.Count + 1, Kind = kind, Name = name, Text = text, Target = target };
                more?.Invoke(it);
                items.Add(it);
                sb.Append(indent).AppendLine(it.ToString());
            }
            // A header from outside in, such as "== NavigationPage > PTCchatPage "Title"", with
            // "(modal)" added when any modal page is open.
            sb.AppendLine("== " + string.Join(" > ", chain.Select(p => p.GetType().Name + (string.IsNullOrEmpty(p.Title) ? "" : " \"" + p.Title + "\""))) + (App.NavigationProxy.ModalStack.Count > 0 ? " (modal)" : ""));
            // Takes chain pages up to the screen; the screen itself is included only when it is
            // the last page. So while the flyout is open, the detail's tabs and toolbar items are
            // not listed.
            var bars = chain.TakeWhile(p => p != screen || p == chain.Last()).ToList();
            foreach (var p in bars)
            {
                if (p is MultiPage<Page> tabs)
                    foreach (var t in tabs.Children)
                        Add("tab", null, (t == tabs.CurrentPage ? "*" : "") + t.Title, t);
                if (p is FlyoutPage)
                    Add("menu", null, "☰", p);
            }
            // Toolbar items of every page in bars, named from the fields of any page in the chain.
            foreach (var p in bars)
                foreach (var t in p.ToolbarItems)
                    Add("toolbar", NameOf(t, chain, names), t.Text, t);
            CollectNames(screen, names);
            if (screen is ContentPage cp && cp.Content != null) Walk(cp.Content, "");
            // Pending dialogs are printed below the page.
            foreach (var d in Dialogs) sb.AppendLine(d.ToString());
            // Items is swapped in only after the whole walk.
            Items = items;
            return sb.ToString();

            void Walk(Element e, string indent)
            {
                // A hidden element, and everything inside it, gets no line and no number.
                if (e is VisualElement ve && !ve.IsVisible) return;
                CollectNames(e, names);
                names.TryGetValue(e, out var name);
                // When no field holds the element, its StyleId serves as its name.
                if (name == null && !string.IsNullOrEmpty(e.StyleId)) name = e.StyleId;
                bool tappable = e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
                switch (e)
                {
                    // An empty label is skipped unless it can be tapped.
                    case Label l when string.IsNullOrEmpty(LabelText(l)) && !tappable: return;
                    case Label l: Add(tappable ? "tap label" : "label", name, LabelText(l), l, null, indent); return;
                    case Entry en: Add("entry", name, Field(en.Text, en.Placeholder), en, null, indent); return;
                    case Editor ed: Add("editor", name, Field(ed.Text, ed.Placeholder), ed, null, indent); return;
                    case SearchBar sbar: Add("search", name, Field(sbar.Text, sbar.Placeholder), sbar, null, indent); return;
                    // A button with no text shows its image file or URI.
                    case Button b: Add("button", name, string.IsNullOrEmpty(b.Text) ? SourceText(b.ImageSource) : b.Text, b, null, indent); return;
                    case ImageButton ib: Add("imagebutton", name, SourceText(ib.Source), ib, null, indent); return;
                    case Picker pk:
                        // For example, a picker titled Mode with the first of two items chosen
                        // shows "Mode *[0]A [1]B".
                        Add("picker", name, (pk.Title ?? "") + " " + string.Join(" ", pk.Items.Select((x, i) => (i == pk.SelectedIndex ? "*" : "") + "[" + i + "]" + x)), pk, null, indent);
                        return;
                    case DatePicker dp: Add("date", name, dp.Date.ToString("yyyy-MM-dd"), dp, null, indent); return;
                    case TimePicker tp: Add("time", name, tp.Time.ToString(), tp, null, indent); return;
                    case RadioButton rb: Add("radio", name, (rb.IsChecked ? "(x) " : "( ) ") + ContentText(rb.Content), rb, null, indent); return;
                    case CheckBox cb: Add("check", name, cb.IsChecked ? "[x]" : "[ ]", cb, null, indent); return;
                    case Switch sw: Add("switch", name, sw.IsToggled ? "on" : "off", sw, null, indent); return;
                    case WebView web:
                        // Shows the address reached if there is one, else the Source URL; inline
                        // HTML shows "(html)".
                        string url = webUrl.TryGetValue(web, out var wu) ? wu : web.Source is UrlWebViewSource u ? u.Url : web.Source is HtmlWebViewSource ? "(html)" : "";
                        // A view named Loader that shows inline HTML is left out.
                        if (url == "(html)" && name == "Loader") return;
                        Add("web", name, url + (webText.TryGetValue(web, out var wt) ? " | " + wt : ""), web, null, indent);
                        return;
                    case ListView lv: ShowList(lv, name, indent); return;
                    // Images that cannot be tapped, and every BoxView, are left out.
                    case Image img when !tappable: return;
                    case BoxView _: return;
                }
                // A tappable container becomes one item, labelled with the text of its visible
                // labels. Its children are not walked, so controls inside it get no numbers of
                // their own.
                if (tappable)
                {
                    var texts = new List<string>();
                    foreach (var l in Descendants(e).OfType<Label>().Where(x => x.IsVisible)) texts.Add(LabelText(l));
                    Add("tap", name, string.Join(" ", texts.Where(t => !string.IsNullOrWhiteSpace(t))), e, null, indent);
                    return;
                }
                foreach (var c in Children(e)) Walk(c, indent);
            }

            void ShowList(ListView lv, string name, string indent)
            {
                Add("list", name, lv.IsGroupingEnabled ? "(grouped)" : "", lv, null, indent);
                if (lv.Header is View hv) Walk(hv, indent + "  ");
                // TemplatedItems holds the cells the list created from its ItemsSource.
                var all = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
                int row = 0;
                // An ungrouped list is handled as one group.
                var groups = lv.IsGroupingEnabled ? Enumerable.Range(0, all.Count).Select(g => all.GetGroup(g)).ToList() : new List<ITemplatedItemsList<Cell>> { all };
                for (int g = 0; g < groups.Count; g++)
                {
                    var group = groups[g];
                    if (lv.IsGroupingEnabled)
                    {
                        var header = group.HeaderContent;
                        // ViewCell headers are walked, so controls in them get numbers; other
                        // headers print their text.
                        if (header is ViewCell hvc) { sb.Append(indent).AppendLine("  -- group " + g); Walk(hvc.View, indent + "    "); }
                        else sb.Append(indent).AppendLine("  -- " + (header is TextCell htc ? htc.Text : header?.BindingContext?.ToString()));
                    }
                    for (int i = 0; i < group.Count; i++)
                    {
                        var cell = group[i];
                        // Row text is TextCell text and detail, else the visible label texts
                        // joined with " | ", else the bound item's ToString.
                        string text = cell is TextCell tc ? (tc.Text + " " + tc.Detail).Trim()
                            : cell is ViewCell vc && vc.View != null ? string.Join(" | ", Descendants(vc.View).OfType<Label>().Where(l => l.IsVisible && Up(l, vc.View)).Select(LabelText).Where(t => !string.IsNullOrWhiteSpace(t)))
                            : cell.BindingContext?.ToString();
                        // Rows are numbered across groups. With groups of 3 and 2 rows, rows run 0
                        // to 4, and the second group's first row has Row 3 and InGroup 0.
                        int r = row++;
                        // Named after the list and row, such as listView.3, so it can be tapped by
                        // that name as well as by select.
                        Add("row", null, text, cell, it => { it.List = lv; it.Group = g; it.Row = r; it.InGroup = i; it.Cell = cell; it.Name = (name ?? "list") + "." + r; }, indent + "  ");
                        // Buttons, inputs and tappable views inside a row are listed under it, so
                        // they can be named on their own.
                        if (cell is ViewCell vc2 && vc2.View != null)
                            foreach (var inner in Descendants(vc2.View).Where(x => x is Button || x is ImageButton || x is Entry || x is Editor || x is Picker || x is RadioButton || x is CheckBox || (x is View xv && xv.GestureRecognizers.OfType<TapGestureRecognizer>().Any())))
                                if (Up(inner, vc2.View)) Walk(inner, indent + "    ");
                    }
                }
                if (lv.Footer is View fv) Walk(fv, indent + "  ");
            }
        }

        /// <summary>
        /// True unless an element on the way up to root is hidden. Reaching the top without meeting
        /// root also counts as visible.
        /// </summary>
        static bool Up(Element e, View root)
        {
            for (var p = e; p != null; p = p.Parent)
            {
                if (p is VisualElement ve && !ve.IsVisible) return false;
                if (p == root) return true;
            }
            return true;
        }

        /// <summary>
        /// An empty entry with placeholder "Message" shows "(Message)"; an entry with text shows it
        /// in quotes.
        /// </summary>
        static string Field(string text, string placeholder) => string.IsNullOrEmpty(text) ? "(" + placeholder + ")" : "\"" + text + "\"";
        /// <summary>
        /// Formatted text is the concatenation of its spans.
        /// </summary>
        static string LabelText(Label l) => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;
        static string SourceText(ImageSource s) => s is FileImageSource f ? f.File : s is UriImageSource u ? u.Uri?.ToString() : "";
        static string ContentText(object c) => c is View v ? string.Join(" ", Descendants(v).OfType<Label>().Select(LabelText)) : c?.ToString();

        static string NameOf(object o, List<Page> chain, Dictionary<object, string> names)
        {
            // Names are gathered from every page in the chain, so a toolbar item on any of them
            // gets its field name.
            foreach (var p in chain) CollectNames(p, names);
            return names.TryGetValue(o, out var n) ? n : null;
        }

        /// <summary>x:Name: the fields a XAML class declares for its named elements.</summary>
        static void CollectNames(object owner, Dictionary<object, string> names)
        {
            // Walks the owner's class and its base classes until it reaches Forms' own assembly,
            // taking every instance field that holds an Element. The first name found for an
            // element is the one kept.
            for (var t = owner.GetType(); t != null && t.Assembly != typeof(Element).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(owner) is object v && !names.ContainsKey(v))
                        names[v] = f.Name;
        }

        static IEnumerable<Element> Children(Element e)
        {
            // Grid children are reordered by row, then column, so output reads top to bottom and
            // left to right.
            var children = ((IElementController)e).LogicalChildren.ToList();
            if (e is Grid)
                children = children.OrderBy(c => Grid.GetRow((BindableObject)c)).ThenBy(c => Grid.GetColumn((BindableObject)c)).ToList();
            return children;
        }

        static IEnumerable<Element> Descendants(Element e)
        {
            foreach (var c in Children(e))
            {
                yield return c;
                // Nested lists are not walked into here; ShowList prints their cells.
                if (!(c is ListView))
                    foreach (var d in Descendants(c)) yield return d;
            }
        }

        static IEnumerable<Element> Views(Page page) => page is ContentPage cp && cp.Content != null
            ? new[] { (Element)cp.Content }.Concat(Descendants(cp.Content)) : Enumerable.Empty<Element>();

        // ---- dialogs ----

        void OnDialog(Dialog d)
        {
            // With AutoAnswer set, the dialog is printed and answered at once and never joins
            // Dialogs.
            if (AutoAnswer != null) { Output.WriteLine(d.ToString()); Reply(d, AutoAnswer(d)); return; }
            Dialogs.Add(d);
        }

        void Reply(Dialog d, string answer)
        {
            if (d.Alert != null)
            {
                // An alert's answer must be its accept or cancel text, in any case; null counts as
                // cancel.
                if (answer != null && !string.Equals(answer, d.Accept, StringComparison.OrdinalIgnoreCase) && !string.Equals(answer, d.Cancel, StringComparison.OrdinalIgnoreCase))
                    throw new PhoneException("answer " + string.Join(" or ", new[] { d.Accept, d.Cancel }.Where(b => b != null)));
                Dialogs.Remove(d);
                // True only when the answer is the accept text.
                d.Alert.SetResult(answer != null && d.Accept != null && string.Equals(answer, d.Accept, StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                var choices = new[] { d.Cancel, d.Destruction }.Concat(d.Buttons).Where(b => b != null).ToList();
                // A number picks from Buttons by index, counting from 0; otherwise the text must
                // match cancel, destruction or a button. With buttons Camera and Gallery, "1"
                // picks Gallery.
                string chosen = answer == null ? d.Cancel
                    : int.TryParse(answer, out var i) && i >= 0 && i < d.Buttons.Length ? d.Buttons[i]
                    : choices.FirstOrDefault(b => string.Equals(b, answer, StringComparison.OrdinalIgnoreCase))
                    ?? throw new PhoneException("choose one of: " + string.Join(", ", choices));
                // The dialog leaves the list before its result is set.
                Dialogs.Remove(d);
                d.Sheet.SetResult(chosen);
            }
        }

        // ---- push receiver: registration ----

        class DeviceFile
        {
            public string DeviceId { get; set; }
            public string Token { get; set; }
            public List<string> Registered { get; set; } = new List<string>();
        }

        /// <summary>
        /// Blocks a second registration while one is in flight.
        /// </summary>
        bool registering;
        /// <summary>
        /// The student whose failure was last reported, so the failure message prints once per
        /// student.
        /// </summary>
        string failedFor;

        /// <summary>Once a student is signed in, registers this device for that student (once).</summary>
        void RegisterDevice()
        {
            string student = SessionHelpers.CurrentStudentsID;
            // Nothing is registered before a student is signed in and the app exists.
            if (registering || string.IsNullOrEmpty(student) || App == null) return;
            string path = Path.Combine(DataFolder, "Device.json");
            // Device.json keeps one device ID and token across runs. On first use they are a new
            // GUID and 32 random bytes in Base64.
            var device = File.Exists(path) ? JsonSerializer.Deserialize<DeviceFile>(File.ReadAllText(path)) : new DeviceFile
            {
                DeviceId = Guid.NewGuid().ToString("N"),
                Token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32))
            };
            if (!File.Exists(path)) { Directory.CreateDirectory(DataFolder); File.WriteAllText(path, JsonSerializer.Serialize(device)); }
            // Each student is registered once per device; the list is saved only after the server
            // reports success.
            if (device.Registered.Contains(student)) return;
            registering = true;
            // Posted and pumped here, because RegisterDevice runs after Do's Pump has returned.
            loop.Post(async _ =>
            {
                try
                {
                    var reply = await WebApi.PostPushNotificationDetails(device.Token, device.DeviceId);
                    if (reply != null && reply.success)
                    {
                        device.Registered.Add(student);
                        File.WriteAllText(path, JsonSerializer.Serialize(device));
                        Output.WriteLine("push receiver registered for student " + student);
                    }
                    else if (failedFor != student)
                    {
                        failedFor = student;
                        Output.WriteLine("push receiver: registration failed (tried again after each command)");
                    }
                }
                finally { registering = false; }
            }, null);
            Pump();
        }

        // ---- platform services ----

        class Loop : SynchronizationContext
        {
            readonly Phone phone;
            /// <summary>
            /// Callbacks with their state. BlockingCollection lets timer threads add work while
            /// Pump takes it.
            /// </summary>
            public readonly BlockingCollection<(SendOrPostCallback, object)> Queue = new BlockingCollection<(SendOrPostCallback, object)>();
            public Thread Owner;
            int outstanding;
            public int Outstanding => Volatile.Read(ref outstanding);
            public Loop(Phone phone) { this.phone = phone; }
            /// <summary>
            /// Post never runs work at once; it waits for the next Pump.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => Queue.Add((d, state));
            public override void Send(SendOrPostCallback d, object state)
            {
                // Send on the loop thread runs inline instead of waiting on itself. From any other
                // thread it posts and blocks until a Pump has run the callback.
                if (Thread.CurrentThread == Owner) { d(state); return; }
                using var done = new ManualResetEventSlim();
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
            /// <summary>
            /// Async void methods call these on the current context, so Outstanding counts the ones
            /// still running.
            /// </summary>
            public override void OperationStarted() => Interlocked.Increment(ref outstanding);
            public override void OperationCompleted() => Interlocked.Decrement(ref outstanding);
            /// <summary>
            /// Copies share this queue and counter.
            /// </summary>
            public override SynchronizationContext CreateCopy() => this;
        }

        class LoopTicker : Ticker
        {
            readonly Phone phone;
            Timer timer;
            public LoopTicker(Phone phone) { this.phone = phone; }
            /// <summary>
            /// Every 16 ms the timer posts a tick onto the loop, so animations advance only while
            /// pumping.
            /// </summary>
            protected override void EnableTimer() => timer = new Timer(_ => phone.Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        class PlatformServices : IPlatformServices
        {
            readonly Phone phone;
            public PlatformServices(Phone phone) { this.phone = phone; }
            /// <summary>
            /// Code on the pumping thread runs directly; any other thread has to post.
            /// </summary>
            public bool IsInvokeRequired => Thread.CurrentThread != phone.loop.Owner;
            /// <summary>
            /// Reported as Android, so Device.RuntimePlatform checks take the Android branch.
            /// </summary>
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => phone.Post(action);
            public Ticker CreateTicker() => new LoopTicker(phone);
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            /// <summary>
            /// Fixed sizes: Medium is 16, Title 22, and Default or any unknown size 14.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 20,
                NamedSize.Caption => 12, NamedSize.Title => 22, NamedSize.Subtitle => 18, NamedSize.Header => 24, _ => 14
            };
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => phone.http.GetStreamAsync(uri, cancellationToken);
            /// <summary>
            /// Each call returns a new Storage over the same folder.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => new Storage(Path.Combine(DataFolder, "Storage"));
            public void OpenUriAction(Uri uri) => Xamarin.Essentials.Launcher.OpenAsync(uri);
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                // A one-shot timer that is re-armed after each callback returning true. Runs never
                // overlap, the interval counts from the end of the last run, and each callback
                // runs on the loop.
                timer = new Timer(_ => phone.Post(() =>
                {
                    if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else timer.Dispose();
                }), null, interval, Timeout.InfiniteTimeSpan);
            }
            public void QuitApplication() => phone.Quit = true;
            /// <summary>
            /// Every native size request gets 100 by 20.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        }

        /// <summary>The app's private storage (UriImageSource keeps its cache there): a folder.</summary>
        class Storage : IIsolatedStorageFile
        {
            readonly string root;
            public Storage(string root) { this.root = root; }
            /// <summary>
            /// Paths are resolved against the storage folder.
            /// </summary>
            string Full(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                // Parent folders are created on open, so nested cache paths work.
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Application.Properties kept in a JSON file (string values, as the app stores them).</summary>
        class PropertiesFile : IDeserializer
        {
            readonly string path;
            public PropertiesFile(string path) { this.path = path; }
            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> values = new Dictionary<string, object>();
                // A missing file gives empty properties.
                if (File.Exists(path))
                    foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)))
                        values[kv.Key] = kv.Value;
                return Task.FromResult(values);
            }
            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Values are saved through Convert.ToString, so a non-string value comes back as a
                // string on the next run.
                File.WriteAllText(path, JsonSerializer.Serialize(properties.ToDictionary(kv => kv.Key, kv => Convert.ToString(kv.Value))));
                return Task.CompletedTask;
            }
        }
    }

    /// <summary>
    /// Raised for a command that cannot be carried out; Run prints it after "?" and keeps going.
    /// </summary>
    public class PhoneException : Exception
    {
        public PhoneException(string message) : base(message) { }
    }
}
