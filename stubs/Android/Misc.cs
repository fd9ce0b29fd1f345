// Stand-in for Android's small namespaces: Android.OS, Android.Runtime, Android.Util, Android.Graphics(.Drawables), Android.Text(.Method/.Util/.Format), Android.Gestures, Android.Net and Android.Resource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;

namespace Android.OS
{
    /// <summary>
    /// Imitates several small Android namespaces with minimal types; Bundle here holds nothing,
    /// unlike Android's, which stores key-value pairs, and Handler and the gesture and animation
    /// resources go through AndroidHost.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object { }

    public interface IBinder { }

    /// <summary>Posts work to the UI thread.</summary>
    public class Handler : Java.Lang.Object
    {
        /// <summary>Runs the action on the UI thread after the delay (the host may run it early once the app is otherwise idle).</summary>
        public bool PostDelayed(Action action, long delayMillis)
        {
            AndroidHost.Current.PostDelayed(action, delayMillis);
            return true;
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public static class ResourceIdManager
    {
        /// <summary>Resource ids are fixed here; nothing to update.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public interface IAttributeSet { }

    /// <summary>Screen metrics; density 1, so 1 dp = 1 px.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; internal set; } = 1f;
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a = 255) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Black => new Color(0, 0, 0);
        public static Color LightGray => new Color(211, 211, 211);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);
    }

    public class Bitmap : Java.Lang.Object
    {
        /// <summary>
        /// Returns a new empty Bitmap and ignores the source, size and filter, whereas Android
        /// returns the source scaled to the given size.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap();
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing; Android's Drawable stores these bounds for drawing.
        /// </summary>
        public void SetBounds(int left, int top, int right, int bottom) { }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { ClassText = 1, ClassNumber = 2, TextVariationPassword = 0x80, TextFlagNoSuggestions = 0x80000 }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text) { Text = text; }

        /// <summary>The new text (a string, so ToString gives the text).</summary>
        public IEnumerable<char> Text { get; }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod { }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod { }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }

    /// <summary>Turns the first web address, mail address or phone number in the text into a link: a tap views it (http:, mailto:, tel:).</summary>
    public static class Linkify
    {
        public static bool AddLinks(TextView text, MatchOptions mask)
        {
            string uri = null;
            System.Text.RegularExpressions.Match m;
            if ((mask & MatchOptions.WebUrls) != 0 && (m = System.Text.RegularExpressions.Regex.Match(text.Text, @"(https?://|www\.)\S+")).Success)
                uri = m.Value.StartsWith("www.") ? "http://" + m.Value : m.Value;
            else if ((mask & MatchOptions.EmailAddresses) != 0 && (m = System.Text.RegularExpressions.Regex.Match(text.Text, @"[\w.+-]+@[\w-]+(\.[\w-]+)+")).Success)
                uri = "mailto:" + m.Value;
            else if ((mask & MatchOptions.PhoneNumbers) != 0 && (m = System.Text.RegularExpressions.Regex.Match(text.Text, @"\+?\d[\d\- ]{4,}\d")).Success)
                uri = "tel:" + new string(m.Value.Where(c => char.IsDigit(c) || c == '+').ToArray());
            if (uri == null) return false;
            // The link is a click handler on the whole TextView, not a span over the matched text
            // as Android makes, and MapAddresses is never matched.
            text.Click += (s, e) => text.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri)));
            return true;
        }
    }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        /// <summary>
        /// Always true, whereas Android follows the user's 24-hour clock setting.
        /// </summary>
        public static bool Is24HourFormat(Context context) => true;
    }
}

namespace Android.Gestures
{
    /// <summary>A view that turns strokes drawn on it into GesturePerformed events.</summary>
    public class GestureOverlayView : FrameLayout
    {
        public GestureOverlayView(Context context) : base(context) { }

        public Graphics.Color GestureColor { get; set; }
        public Graphics.Color UncertainGestureColor { get; set; }

        public event EventHandler<GesturePerformedEventArgs> GesturePerformed;

        internal void Perform(Gesture gesture) => GesturePerformed?.Invoke(this, new GesturePerformedEventArgs(this, gesture));

        public class GesturePerformedEventArgs : EventArgs
        {
            public GesturePerformedEventArgs(GestureOverlayView overlay, Gesture gesture) { Overlay = overlay; Gesture = gesture; }
            public GestureOverlayView Overlay { get; }
            public Gesture Gesture { get; }
        }
    }

    /// <summary>One stroke of points in screen pixels.</summary>
    public class Gesture : Java.Lang.Object
    {
        internal readonly List<(float X, float Y)> Points = new List<(float, float)>();

        internal (double X, double Y) Direction
        {
            get
            {
                double dx = Points[Points.Count - 1].X - Points[0].X, dy = Points[Points.Count - 1].Y - Points[0].Y;
                double len = Math.Sqrt(dx * dx + dy * dy);
                return len == 0 ? (0, 0) : (dx / len, dy / len);
            }
        }
    }

    /// <summary>
    /// Gestures read from a raw text file, one a line: "Name x1,y1 x2,y2 ...". Recognize scores each by
    /// 10 x the cosine between the stroke directions, best first.
    /// </summary>
    public class GestureLibrary : Java.Lang.Object
    {
        private readonly string path;
        private readonly List<(string Name, Gesture Gesture)> gestures = new List<(string, Gesture)>();

        internal GestureLibrary(string path) { this.path = path; }

        public bool Load()
        {
            gestures.Clear();
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 3) continue;
                var g = new Gesture();
                foreach (var p in parts.Skip(1))
                {
                    var xy = p.Split(',');
                    g.Points.Add((float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture)));
                }
                gestures.Add((parts[0], g));
            }
            // A file that cannot be read throws here, whereas Android's GestureLibrary.load
            // returns false on a read failure.
            return true;
        }

        public IList<Prediction> Recognize(Gesture gesture)
        {
            var d = gesture.Direction;
            return gestures.Select(g => new Prediction(g.Name, 10 * (d.X * g.Gesture.Direction.X + d.Y * g.Gesture.Direction.Y)))
                .OrderByDescending(p => p.Score).ToList();
        }
    }

    public static class GestureLibraries
    {
        public static GestureLibrary FromRawResource(Context context, int rawId) => new GestureLibrary(AndroidHost.Current.Resources.FilePath(rawId));
    }

    public class Prediction : Java.Lang.Object
    {
        internal Prediction(string name, double score) { Name = name; Score = score; }

        public string Name { get; }
        public double Score { get; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android
{
    /// <summary>The platform's own resources (android.R).</summary>
    public static class Resource
    {
        public static class Drawable
        {
            public const int IcMenuAdd = 17301555;
            public const int IcMenuSave = 17301582;
        }
    }
}

namespace Android.Provider { internal static class Placeholder { } }

namespace Android.Media { internal static class Placeholder { } }

namespace Android.Locations { internal static class Placeholder { } }
