// Stand-in for Android's Android.Content, Android.Content.PM and Android.Content.Res: contexts, intents, preferences, package info and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Content
{
    /// <summary>Access to the app's resources, preferences, system services and activity starts.</summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string InputMethodService = "input_method";

        public Resources Resources => AndroidHost.Current.Resources;
        public PackageManager PackageManager => AndroidHost.Current.PackageManager;
        public string PackageName => AndroidHost.Current.PackageManager.PackageName;
        public Context ApplicationContext => AndroidHost.Current.Application;

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => AndroidHost.Current.GetPreferences(name);

        public Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService) return new LayoutInflater(this);
            if (name == InputMethodService) return new InputMethodManager();
            // Any service name other than the layout inflater or the input method gives null here,
            // whereas Android also serves others, such as "window" or "connectivity".
            return null;
        }

        /// <summary>Starts the activity class the intent names, or hands an intent without a class to another app.</summary>
        public virtual void StartActivity(Intent intent) => AndroidHost.Current.StartActivity(intent, null, -1);
    }

    /// <summary>A context that delegates to a base context (here: the application).</summary>
    public class ContextWrapper : Context
    {
        /// <summary>
        /// BaseContext is always the application here; in Android it is the context the wrapper was
        /// built with or attached to.
        /// </summary>
        public Context BaseContext => AndroidHost.Current.Application;
    }

    /// <summary>What to start: an activity class, or an action with data and extras for another app.</summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        internal readonly Dictionary<string, object> ExtraValues = new Dictionary<string, object>();

        public Intent() { }
        public Intent(Context packageContext, System.Type type) { Component = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        /// <summary>The activity class to start; null for an intent handled by another app.</summary>
        public System.Type Component { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent PutExtra(string name, int value) { ExtraValues[name] = value; return this; }
        public Intent PutExtra(string name, bool value) { ExtraValues[name] = value; return this; }
        public Intent PutExtra(string name, string value) { ExtraValues[name] = value; return this; }

        public int GetIntExtra(string name, int defaultValue) => ExtraValues.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => ExtraValues.TryGetValue(name, out var v) && v is bool b ? b : defaultValue;

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetType(string type) { Type = type; return this; }
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    /// <summary>Preferences kept as Android keeps them: shared_prefs/NAME.xml in the data folder.</summary>
    internal sealed class FilePreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        private readonly string path;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly Dictionary<string, string> pending = new Dictionary<string, string>();

        internal FilePreferences(string path)
        {
            this.path = path;
            // Only <string> entries are read and written. Android's file can also hold int, long,
            // float, boolean and set entries. Here those are skipped on load and dropped from the
            // file on the next Commit.
            if (File.Exists(path))
                foreach (var e in XDocument.Load(path).Root.Elements("string"))
                    values[(string)e.Attribute("name")] = e.Value;
        }

        /// <summary>
        /// Edit returns this same object on every call, so all editors share one pending set, and
        /// Commit on any of them writes all pending changes. Android hands out a new editor from
        /// each Edit call.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public string GetString(string key, string defValue)
        {
            lock (values) return values.TryGetValue(key, out var v) ? v : defValue;
        }

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            lock (values) pending[key] = value;
            return this;
        }

        public bool Commit()
        {
            lock (values)
            {
                foreach (var p in pending)
                    if (p.Value == null) values.Remove(p.Key); else values[p.Key] = p.Value;
                pending.Clear();
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                new XDocument(new XElement("map", values.Select(v => new XElement("string", new XAttribute("name", v.Key), v.Value)))).Save(path);
            }
            // This always returns true when reached. A failed write throws from Save, where
            // Android's commit would return false instead.
            return true;
        }
    }

    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000, NewTask = 0x10000000 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Keyboard = 0x10, KeyboardHidden = 0x20, Orientation = 0x80, ScreenSize = 0x400 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1 }

    /// <summary>Answers for the one installed package: its name, versionName and package file.</summary>
    public class PackageManager : Java.Lang.Object
    {
        private readonly PackageInfo info;
        private readonly ApplicationInfo app;

        internal PackageManager(string packageName, string versionName, string sourceDir, string dataDir)
        {
            PackageName = packageName;
            info = new PackageInfo { PackageName = packageName, VersionName = versionName };
            app = new ApplicationInfo { PackageName = packageName, SourceDir = sourceDir, DataDir = dataDir };
        }

        internal string PackageName { get; }

        /// <summary>
        /// Only this app's own package is known, so any other name throws NameNotFoundException
        /// even where Android would find an installed package. The flags are ignored.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => packageName == PackageName ? info : throw new NameNotFoundException(packageName);
        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags) => packageName == PackageName ? app : throw new NameNotFoundException(packageName);

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        /// <summary>Path of the installed package file (a zip holding classes.dex).</summary>
        public string SourceDir { get; internal set; }
        public string DataDir { get; internal set; }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: ids from its Resource class (found by reflection), strings from
    /// Resources/values/*.xml, files from Resources/KIND/ next to the app assembly.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        private static readonly Dictionary<string, string> KindClasses = new Dictionary<string, string>
        {
            ["layout"] = "Layout", ["id"] = "Id", ["string"] = "String", ["drawable"] = "Drawable", ["raw"] = "Raw",
            ["anim"] = "Animation", ["animator"] = "Animator", ["color"] = "Color", ["style"] = "Style", ["attr"] = "Attribute",
        };

        private readonly string folder;
        private readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();
        private readonly Dictionary<int, (string Kind, string Name)> names = new Dictionary<int, (string, string)>();
        private readonly Dictionary<int, XElement> layouts = new Dictionary<int, XElement>();
        private Dictionary<string, string> strings;

        internal Resources(Assembly app, string folder)
        {
            this.folder = folder;
            var rClass = app.GetTypes().Where(t => t.Name == "Resource" && t.GetNestedTypes().Any(n => n.Name == "Layout" || n.Name == "Id" || n.Name == "String"))
                .OrderBy(t => t.DeclaringType == null ? 0 : 1).FirstOrDefault();
            foreach (var kind in KindClasses)
            {
                var table = ids[kind.Key] = new Dictionary<string, int>();
                var nested = rClass?.GetNestedType(kind.Value);
                if (nested == null) continue;
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int id = (int)f.GetValue(null);
                    table[f.Name] = id;
                    names[id] = (kind.Key, f.Name);
                }
            }
        }

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>The id of the named resource of the given type, or 0 when there is none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
            => ids.TryGetValue(defType ?? "", out var t) && t.TryGetValue(name ?? "", out var id) ? id : 0;

        /// <summary>The text of a string resource; throws NotFoundException for 0 or an unknown id.</summary>
        public string GetText(int id)
        {
            // Text comes only from the unqualified Resources/values folder. Unlike Android, no
            // locale-qualified folder such as values-de is ever chosen.
            if (names.TryGetValue(id, out var n) && n.Kind == "string" && Strings.TryGetValue(n.Name, out var text))
                return text;
            throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        public Drawable GetDrawable(int id)
        {
            // Any drawable id gives a new blank bitmap drawable without reading the image file.
            // Android decodes the file, so size and pixels here say nothing about the resource.
            if (names.TryGetValue(id, out var n) && n.Kind == "drawable")
                return new BitmapDrawable(new Bitmap());
            throw new NotFoundException("Drawable resource ID #0x" + id.ToString("x"));
        }

        /// <summary>Thrown for an id that names no resource of the kind asked for.</summary>
        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        #region stand-in internals

        internal string IdName(int id) => names.TryGetValue(id, out var n) && n.Kind == "id" ? n.Name : null;

        internal int Id(string kind, string name) => GetIdentifier(name, kind, null);

        /// <summary>Resolves "@string/x" to its text; any other value is returned as written.</summary>
        internal string ResolveText(string value)
        {
            if (value != null && value.StartsWith("@string/"))
                return Strings.TryGetValue(value.Substring(8), out var s) ? s : throw new NotFoundException(value);
            return value;
        }

        /// <summary>The file of a resource id (Resources/KIND/name.*, name compared case-insensitively).</summary>
        internal string FilePath(int id)
        {
            if (!names.TryGetValue(id, out var n))
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            var dir = System.IO.Path.Combine(folder, "Resources", n.Kind);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f =>
                string.Equals(System.IO.Path.GetFileNameWithoutExtension(f), n.Name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(System.IO.Path.GetFileName(f), n.Name, StringComparison.OrdinalIgnoreCase)) : null;
            return file ?? throw new NotFoundException("File res/" + n.Kind + "/" + n.Name + " for resource ID #0x" + id.ToString("x"));
        }

        internal XElement Layout(int id)
        {
            lock (layouts)
            {
                if (!layouts.TryGetValue(id, out var root))
                {
                    if (!names.TryGetValue(id, out var n) || n.Kind != "layout")
                        throw new NotFoundException("Layout resource ID #0x" + id.ToString("x"));
                    layouts[id] = root = XDocument.Load(FilePath(id)).Root;
                }
                return root;
            }
        }

        private Dictionary<string, string> Strings
        {
            get
            {
                if (strings != null) return strings;
                var table = new Dictionary<string, string>();
                var dir = System.IO.Path.Combine(folder, "Resources", "values");
                if (Directory.Exists(dir))
                    foreach (var file in Directory.GetFiles(dir, "*.xml"))
                        foreach (var e in XDocument.Load(file).Root.Elements("string"))
                            table[(string)e.Attribute("name")] = Unescape(e.Value);
                return strings = table;
            }
        }

        private static string Unescape(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
            }
            return sb.ToString();
        }

        #endregion
    }
}
