// Stand-in host side (what the Android system itself does): installs the app, runs its UI thread, keeps the activity stack, dialogs, menu, toasts and intents for other apps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// The Android system for one installed app: the UI thread with its SynchronizationContext,
    /// application start, the activity stack, open dialogs, the options menu, toasts, intents
    /// handed to other apps and crashes. The input and screen side is in HostScreen.cs.
    /// </summary>
    public sealed partial class AndroidHost
    {
        private readonly object gate = new object();
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly List<(DateTime Due, Action Run)> delayed = new List<(DateTime, Action)>();
        private readonly Dictionary<string, FilePreferences> preferences = new Dictionary<string, FilePreferences>();
        private readonly List<object> stack = new List<object>();
        private readonly List<Dialog> dialogs = new List<Dialog>();
        private readonly List<string> news = new List<string>();
        private readonly List<Exception> crashes = new List<Exception>();
        private int operations;
        private bool busy, stopping;
        private Thread ui;
        private Menu menu;
        private Activity menuOwner;

        /// <summary>The host of the running app; the stand-in's framework classes reach the system through it.</summary>
        public static AndroidHost Current { get; private set; }

        #region install and start

        private AndroidHost(Assembly app, string dataDir)
        {
            AppAssembly = app;
            DataDir = dataDir;
            string folder = Path.GetDirectoryName(app.Location), package = app.GetName().Name.ToLowerInvariant(), version = "1.0";
            string manifest = Path.Combine(folder, "Properties", "AndroidManifest.xml");
            if (File.Exists(manifest))
            {
                var root = XDocument.Load(manifest).Root;
                package = (string)root.Attribute("package") ?? package;
                version = root.Attributes().FirstOrDefault(a => a.Name.LocalName == "versionName")?.Value ?? version;
            }
            PackageFile = Path.Combine(dataDir, "app", package + ".apk");
            Resources = new Resources(app, folder);
            PackageManager = new PackageManager(package, version, PackageFile, dataDir);
        }

        /// <summary>
        /// Installs the app whose assembly holds the [Application] class: writes the package file
        /// (DATA/app/PACKAGE.apk, a zip holding classes.dex dated like the assembly), starts the UI
        /// thread, creates the application through its (IntPtr, JniHandleOwnership) constructor and
        /// runs its OnCreate. Preferences live in DATA/shared_prefs.
        /// </summary>
        public static AndroidHost Install(Assembly appAssembly, string dataDir)
        {
            var host = new AndroidHost(appAssembly, Path.GetFullPath(dataDir));
            Directory.CreateDirectory(Path.GetDirectoryName(host.PackageFile));
            File.Delete(host.PackageFile);
            using (var zip = System.IO.Compression.ZipFile.Open(host.PackageFile, ZipArchiveMode.Create))
            {
                var dex = zip.CreateEntry("classes.dex");
                dex.LastWriteTime = File.GetLastWriteTime(appAssembly.Location);
                using (var s = dex.Open()) s.Write(new byte[] { 0x64, 0x65, 0x78, 0x0a, 0x30, 0x33, 0x35, 0 });
            }
            Current = host;
            host.ui = new Thread(host.Loop) { IsBackground = true, Name = "UI" };
            host.ui.Start();
            host.Call(() =>
            {
                var type = appAssembly.GetTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.IsDefined(typeof(ApplicationAttribute), false));
                host.Application = type == null ? new Application() : (Application)Activator.CreateInstance(type,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
                host.Guard(host.Application.OnCreate);
                return 0;
            });
            return host;
        }

        /// <summary>Starts the activity marked [Activity(MainLauncher = true)], as the launcher icon does.</summary>
        public void Launch()
        {
            var main = AppAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            StartActivity(new Intent(Application, main), null, -1);
        }

        /// <summary>Stops the UI thread.</summary>
        public void Shutdown()
        {
            lock (gate)
            {
                stopping = true;
                Monitor.PulseAll(gate);
            }
            if (Thread.CurrentThread != ui) ui.Join(TimeSpan.FromSeconds(5));
        }

        #endregion

        #region properties

        public Assembly AppAssembly { get; }
        public string DataDir { get; }
        /// <summary>The installed package file (ApplicationInfo.SourceDir).</summary>
        public string PackageFile { get; }
        public Application Application { get; private set; }
        /// <summary>How long WaitIdle and UI-thread calls wait (default 60 s).</summary>
        public TimeSpan IdleTimeout { get; set; } = TimeSpan.FromSeconds(60);

        /// <summary>Exceptions the app threw on the UI thread (the device shows them as crash lines).</summary>
        public IReadOnlyList<Exception> Crashes { get { lock (gate) return crashes.ToArray(); } }

        /// <summary>The activity in front, or null when another app is in front or the app has closed.</summary>
        public Activity FrontActivity => Call(() => Front as Activity);

        internal Resources Resources { get; }
        internal PackageManager PackageManager { get; }

        private object Front => stack.Count > 0 ? stack[stack.Count - 1] : null;

        #endregion

        #region UI thread

        /// <summary>True when no UI work is queued or running, no BackgroundWorker runs and no delayed post waits.</summary>
        private bool Idle => !busy && queue.Count == 0 && operations == 0 && delayed.Count == 0;

        public bool WaitIdle() => WaitIdle(IdleTimeout);

        /// <summary>Waits until the app is idle; false when the timeout passed first.</summary>
        public bool WaitIdle(TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            lock (gate)
            {
                while (!Idle && !stopping)
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return false;
                    Monitor.Wait(gate, left);
                }
                return true;
            }
        }

        /// <summary>Runs the function on the UI thread and returns its result (exceptions are rethrown here).</summary>
        public T OnUiThread<T>(Func<T> func) => Call(func);

        internal bool IsUiThread => Thread.CurrentThread == ui;

        internal void Post(Action action)
        {
            lock (gate)
            {
                if (stopping) return;
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Queues the action for later; it runs when due, or earlier once nothing else is queued or running.</summary>
        internal void PostDelayed(Action action, long delayMillis)
        {
            lock (gate)
            {
                var due = DateTime.UtcNow.AddMilliseconds(delayMillis);
                delayed.Insert(delayed.Count(d => d.Due <= due), (due, action));
                Monitor.PulseAll(gate);
            }
        }

        internal void RunOnUiThread(Action action)
        {
            if (IsUiThread) action(); else Post(action);
        }

        private void Operation(int delta)
        {
            lock (gate)
            {
                operations += delta;
                Monitor.PulseAll(gate);
            }
        }

        private T Call<T>(Func<T> func)
        {
            if (IsUiThread) return func();
            T result = default;
            Exception error = null;
            var done = new ManualResetEventSlim();
            Post(() =>
            {
                try { result = func(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            if (!done.Wait(IdleTimeout)) throw new HostCommandException("the UI thread is busy");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            while (true)
            {
                Action next = null;
                lock (gate)
                {
                    busy = false;
                    while (next == null)
                    {
                        if (stopping) return;
                        if (queue.Count > 0)
                            next = queue.Dequeue();
                        else if (delayed.Count > 0 && (operations == 0 || delayed[0].Due <= DateTime.UtcNow))
                        {
                            next = delayed[0].Run;
                            delayed.RemoveAt(0);
                        }
                        else
                        {
                            Monitor.PulseAll(gate);
                            if (delayed.Count > 0) Monitor.Wait(gate, TimeSpan.FromTicks(Math.Max(10000, (delayed[0].Due - DateTime.UtcNow).Ticks)));
                            else Monitor.Wait(gate);
                        }
                    }
                    busy = true;
                }
                Guard(next);
            }
        }

        /// <summary>Runs app code; an exception becomes a crash record instead of ending the UI thread.</summary>
        private void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Crash(e); }
        }

        internal void Crash(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
            string at = "";
            var frame = new StackTrace(e, true).GetFrames().FirstOrDefault(f => f.GetMethod()?.DeclaringType?.Assembly == AppAssembly);
            if (frame != null)
            {
                var m = frame.GetMethod();
                var type = m.DeclaringType;
                while (type.DeclaringType != null && type.Name.StartsWith("<")) type = type.DeclaringType;
                string name = m.Name.StartsWith("<") ? m.Name.Substring(1, Math.Max(0, m.Name.IndexOf('>') - 1)) : m.Name;
                at = " (at " + type.FullName + "." + name + (frame.GetFileName() != null ? " in " + Path.GetFileName(frame.GetFileName()) + ":" + frame.GetFileLineNumber() : "") + ")";
            }
            lock (gate)
            {
                crashes.Add(e);
                news.Add("!! crash: " + e.GetType().FullName + ": " + e.Message + at);
            }
        }

        /// <summary>The UI thread's SynchronizationContext: posts to the queue and counts running BackgroundWorkers.</summary>
        private sealed class UiContext : SynchronizationContext
        {
            private readonly AndroidHost host;

            public UiContext(AndroidHost host) { this.host = host; }

            public override void Post(SendOrPostCallback d, object state) => host.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => host.Call(() => { d(state); return 0; });
            public override void OperationStarted() => host.Operation(1);
            public override void OperationCompleted() => host.Operation(-1);
            public override SynchronizationContext CreateCopy() => this;
        }

        #endregion

        #region activities

        /// <summary>Queues the start: an activity class is created (OnCreate, then OnResume); an intent without one goes to another app.</summary>
        internal void StartActivity(Intent intent, Activity caller, int requestCode) => Post(() => Launch(intent, caller, requestCode));

        private static ActivityAttribute Manifest(Type type) => type.GetCustomAttribute<ActivityAttribute>();

        private void Launch(Intent intent, Activity caller, int requestCode)
        {
            if (Front is Activity front && !front.Finishing && Manifest(front.GetType())?.NoHistory == true)
            {
                front.Finishing = true;
                Remove(front, false);
            }
            if (intent.Component == null)
            {
                stack.Add(intent);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            try { activity.Title = Resources.ResolveText(Manifest(intent.Component)?.Label); }
            catch (Resources.NotFoundException) { }
            if (caller != null && requestCode >= 0 && Manifest(caller.GetType())?.NoHistory != true)
            {
                activity.ResultTo = caller;
                activity.RequestCode = requestCode;
            }
            stack.Add(activity);
            activity.CallCreate();
            if (!activity.Finishing) activity.CallResume();
        }

        internal void Finish(Activity activity)
        {
            if (activity.Finishing) return;
            activity.Finishing = true;
            Post(() => Remove(activity, true));
        }

        /// <summary>Takes the activity off the stack (its dialogs close without DismissEvent) and queues its result for its caller.</summary>
        private void Remove(Activity activity, bool resume)
        {
            int i = stack.IndexOf(activity);
            if (i < 0) return;
            bool wasFront = i == stack.Count - 1;
            stack.RemoveAt(i);
            foreach (var d in dialogs.Where(d => d.Context == activity)) d.Showing = false;
            dialogs.RemoveAll(d => d.Context == activity);
            if (menuOwner == activity) menu = null;
            if (activity.ResultTo != null && stack.Contains(activity.ResultTo))
                activity.ResultTo.PendingResults.Add((activity.RequestCode, activity.ResultCode, activity.ResultData));
            if (wasFront && resume) ResumeFront();
        }

        /// <summary>The activity coming to the front gets its pending results (OnActivityResult), then OnResume.</summary>
        private void ResumeFront()
        {
            if (!(Front is Activity front) || front.Finishing) return;
            var results = front.PendingResults.ToList();
            front.PendingResults.Clear();
            foreach (var r in results) front.CallActivityResult(r.Code, r.Result, r.Data);
            if (!front.Finishing) front.CallResume();
        }

        #endregion

        #region dialogs, menu, toasts, preferences

        /// <summary>Opens the dialog over its activity (a hidden one shows again); throws when that activity is gone, as Android does.</summary>
        internal void ShowDialog(Dialog dialog)
        {
            if (dialog.Showing && !dialog.Hidden) return;
            if (!dialog.Showing && dialog.Context is Activity owner && !stack.Contains(owner))
                throw new InvalidOperationException("Unable to add window -- token is not valid; is your activity running?");
            dialog.Showing = true;
            dialog.Hidden = false;
            dialogs.Remove(dialog);
            dialogs.Add(dialog);
        }

        private IEnumerable<Dialog> VisibleDialogs()
        {
            dialogs.RemoveAll(d => !d.Showing);
            return dialogs.Where(d => !d.Hidden && (d.Context == Front || !(d.Context is Activity))).ToList();
        }

        /// <summary>Asks the front activity for its menu (OnPrepareOptionsMenu); false when it has none.</summary>
        private bool OpenOptionsMenu()
        {
            menu = null;
            if (!(Front is Activity a)) return false;
            var m = new Menu();
            if (!a.OnPrepareOptionsMenu(m) || m.Items.Count == 0) return false;
            menu = m;
            menuOwner = a;
            return true;
        }

        private void SelectMenuItem(MenuItem item)
        {
            menu = null;
            menuOwner.OnOptionsItemSelected(item);
        }

        internal void AddToast(string text)
        {
            lock (gate) news.Add("toast: " + text);
        }

        internal ISharedPreferences GetPreferences(string name)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name, out var p))
                    preferences[name] = p = new FilePreferences(Path.Combine(DataDir, "shared_prefs", name + ".xml"));
                return p;
            }
        }

        #endregion
    }

    /// <summary>A device command that could not be carried out (nothing shows that text, a view is disabled ...).</summary>
    public class HostCommandException : Exception
    {
        public HostCommandException(string message) : base(message) { }
    }
}
