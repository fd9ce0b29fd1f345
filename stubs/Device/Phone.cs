// Stand-in for the Android phone: installs the app on the Android stand-in, starts it and turns text commands into taps, keys and typing.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace VelreVo.Device
{
    /// <summary>
    /// A phone with the app installed. Start() launches it; Run(command) performs one command, waits
    /// until the app is idle and returns the front screen as text. Each phone loads the app and the
    /// Android stand-in into its own AssemblyLoadContext, so its static state starts fresh, as in a
    /// new process; several phones can run one after another (or side by side) in one test process.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private AppContext context;
        private dynamic host;

        /// <param name="dataDir">The app's data folder (preferences, package file); kept across phones.</param>
        public Phone(string dataDir)
        {
            DataDir = dataDir;
        }

        public string DataDir { get; }

        /// <summary>Installs the app, creates its Application, starts the main activity and returns the first screen.</summary>
        public string Start()
        {
            context = new AppContext();
            var app = context.LoadFromAssemblyName(new AssemblyName("VelreVo"));
            var android = context.LoadFromAssemblyName(new AssemblyName("Mono.Android"));
            host = android.GetType("Android.App.AndroidHost").GetMethod("Install").Invoke(null, new object[] { app, DataDir });
            host.Launch();
            return Screen(null);
        }

        /// <summary>
        /// Runs one command (tap TEXT, hold TEXT, item N, hold N, type FIELD TEXT, set FIELD VALUE,
        /// menu, menu TEXT, back, swipe left|right, screen) and returns the screen after it; a command
        /// that cannot be done puts a "?? reason" line first.
        /// </summary>
        public string Run(string command)
        {
            string note = null;
            try
            {
                Perform(command.Trim());
            }
            catch (Exception e) when (e is CommandException || e.GetType().Name == "HostCommandException")
            {
                note = "?? " + e.Message;
            }
            return Screen(note);
        }

        public void Dispose()
        {
            host?.Shutdown();
            host = null;
            context?.Unload();
        }

        private void Perform(string line)
        {
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "tap": host.Tap(Need(rest, "tap TEXT")); break;
                case "hold" when int.TryParse(rest, out int row): host.HoldItem(row); break;
                case "hold": host.Hold(Need(rest, "hold TEXT|N")); break;
                case "item" when int.TryParse(rest, out int row): host.Item(row); break;
                case "item": throw new CommandException("usage: item N");
                case "type":
                    string field = Field(ref rest, "type FIELD TEXT");
                    host.Type(field, rest);
                    break;
                case "set":
                    int last = rest.LastIndexOf(' ');
                    if (last < 0) throw new CommandException("usage: set FIELD VALUE");
                    host.Set(rest.Substring(0, last).Trim().Trim('"'), rest.Substring(last + 1));
                    break;
                case "menu" when rest.Length == 0: host.OpenMenu(); break;
                case "menu": host.SelectMenu(rest); break;
                case "back": host.Back(); break;
                case "swipe" when rest == "left" || rest == "right": host.Swipe(rest == "left"); break;
                case "screen": break;
                default: throw new CommandException("unknown command \"" + line + "\" (tap, hold, item, type, set, menu, back, swipe left|right, screen, quit)");
            }
        }

        private static string Need(string arg, string usage) => arg.Length > 0 ? arg : throw new CommandException("usage: " + usage);

        /// <summary>Takes the first word (or a "quoted name") off rest.</summary>
        private static string Field(ref string rest, string usage)
        {
            Need(rest, usage);
            bool quoted = rest.StartsWith("\"");
            int end = quoted ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
            string field = end < 0 ? rest : rest.Substring(0, end + (quoted ? 1 : 0));
            rest = end < 0 ? "" : rest.Substring(Math.Min(rest.Length, end + 1)).TrimStart();
            return field.Trim('"');
        }

        private string Screen(string note)
        {
            bool idle = host.WaitIdle();
            string screen = host.Screen();
            return (note != null ? note + Environment.NewLine : "") + screen + (idle ? "" : "(still busy)" + Environment.NewLine);
        }

        /// <summary>Loads the app and the Android stand-in afresh; other assemblies are shared.</summary>
        private sealed class AppContext : AssemblyLoadContext
        {
            private static readonly string Folder = Path.GetDirectoryName(typeof(Phone).Assembly.Location);

            public AppContext() : base("phone", isCollectible: true) { }

            protected override Assembly Load(AssemblyName name)
                => name.Name == "VelreVo" || name.Name == "Mono.Android" ? LoadFromAssemblyPath(Path.Combine(Folder, name.Name + ".dll")) : null;
        }

        private sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }
    }
}
