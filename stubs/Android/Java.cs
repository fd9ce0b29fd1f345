// Stand-in for Mono.Android's Java.Lang and Java.Util.Zip types: the Java base object, boxed primitives and zip reading.
using System.Collections.Generic;

namespace Java.Lang
{
    /// <summary>Root of every framework object. Strings and ints convert to it, as in Mono.Android.</summary>
    public class Object
    {
        internal object Value;

        public static implicit operator Object(string value) => new Object { Value = value };
        public static implicit operator Object(int value) => new Object { Value = value };

        public override string ToString() => Value?.ToString() ?? base.ToString();
    }

    /// <summary>A boxed Java boolean.</summary>
    public sealed class Boolean : Object
    {
        public static readonly Boolean True = new Boolean(true);
        public static readonly Boolean False = new Boolean(false);

        public Boolean(bool value) { Value = value; }

        public static explicit operator Boolean(bool value) => new Boolean(value);
    }

    /// <summary>A boxed Java int; ToString gives the decimal value.</summary>
    public sealed class Integer : Object
    {
        public Integer(int value) { Value = value; }

        public int IntValue() => (int)Value;

        public static explicit operator Integer(int value) => new Integer(value);
    }
}

namespace Java.Util.Zip
{
    /// <summary>Reads the entry list of a zip file (System.IO.Compression underneath).</summary>
    public class ZipFile : Java.Lang.Object
    {
        private readonly Dictionary<string, ZipEntry> entries = new Dictionary<string, ZipEntry>();

        public ZipFile(string name)
        {
            using (var zip = System.IO.Compression.ZipFile.OpenRead(name))
            {
                foreach (var e in zip.Entries)
                    entries[e.FullName] = new ZipEntry(e.FullName, e.LastWriteTime.ToUnixTimeMilliseconds());
            }
        }

        /// <summary>The entry, or null when the zip holds no entry of that name.</summary>
        public ZipEntry GetEntry(string name) => entries.TryGetValue(name, out var e) ? e : null;

        /// <summary>Nothing to release: the entry list was read and the file closed at construction.</summary>
        public void Close() { }
    }

    /// <summary>One zip entry; Time is its modification time in milliseconds since the epoch.</summary>
    public class ZipEntry : Java.Lang.Object
    {
        internal ZipEntry(string name, long time) { Name = name; Time = time; }

        public string Name { get; }
        public long Time { get; }
    }
}
