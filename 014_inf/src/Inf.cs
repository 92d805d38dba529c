/*
 * Reads and writes a plain text format of bracketed section headers followed by name=value lines,
 * held in memory as an Inf object. Loading reads the stream line by line: a bracketed line starts
 * a new Section appended to Sections, and any other line containing '=' becomes a Value in the
 * most recent section. Saving walks sections and values in insertion order and writes headers,
 * name=value lines and a blank line per section, using CRLF line endings. The path overloads open
 * a PseudoFileStream and delegate to the stream overloads. Name lookups in both collections are
 * linear scans that return the first match or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using static BelneNo.Interop;
using FileMode = BelneNo.Interop.FileMode;
using FileAccess = BelneNo.Interop.FileAccess;

namespace inf
{
    public class Inf
    {
        /// <summary>
        /// Sections keep insertion order, and that order is the order SaveInf writes them in.
        /// </summary>
        public InfSectionCollection Sections = new InfSectionCollection();

        /// <summary>
        /// Returns false both when no section has the name (the indexer yields null) and when the
        /// lookup throws, leaving section null in either case.
        /// </summary>
        public bool TryGetSection(string name, out Section section)
        {
            try
            {
                section = Sections[name];
                return section != null;
            }
            catch (Exception)
            {
                section = null;
                return false;
            }
        }

        public static void LoadInf(Inf inf, StreamReader instream)
        {
            // Value lines that appear before any header go into this placeholder, which is never
            // added to inf.Sections, so they are dropped.
            Section current = new Section("");
            while (!instream.EndOfStream)
            {
                string line = instream.ReadLine();

                // Headers are not trimmed: "[Strings]" gives the name "Strings", "[]" gives an
                // empty name, and "[Strings] " with a trailing space is parsed as a value line
                // instead. A repeated header makes a second section, and name lookup finds only
                // the first.
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = new Section(line.Substring(1, line.Length - 2));
                    inf.Sections.Add(current);
                }
                else
                {
                    string name = "";
                    string content = "";

                    // The name is every character before the first '=', untrimmed, so "a = b"
                    // yields name "a " and content " b". Lines with no '=' at all, including blank
                    // lines, add nothing.
                    while (line.Length > 0 && !line.StartsWith("="))
                    {
                        name += line.Substring(0, 1);
                        line = line.Substring(1);
                    }

                    // Later '=' characters stay in the content: "k=a=b" yields name "k" and
                    // content "a=b", and "=x" yields an empty name.
                    if (line.StartsWith("="))
                    {
                        line = line.Substring(1);

                        while (line.Length > 0)
                        {
                            content += line.Substring(0, 1);
                            line = line.Substring(1);
                        }

                        Value value = new Value(name, content);

                        current.Items.Add(value);
                    }
                }
            }
        }

        public static void LoadInf(Inf inf, String path)
        {
            // Disposing the reader at the end of the using block also disposes the wrapped stream.
            using (StreamReader sr = new StreamReader(new PseudoFileStream(path, FileMode.open_existing, FileAccess.read)))
            {
                LoadInf(inf, sr);
            }
        }

        /// <summary>
        /// The instance overloads forward to the static ones with this as the target, so loading
        /// appends to any sections already present.
        /// </summary>
        public void LoadInf(StreamReader instream)
        {
            LoadInf(this, instream);
        }

        public void LoadInf(string path)
        {
            using (StreamReader sr = new StreamReader(new PseudoFileStream(path, FileMode.open_existing, FileAccess.read)))
            {
                LoadInf(sr);
            }
        }

        public static void SaveInf(Inf inf, StreamWriter outstream)
        {
            foreach (Section section in inf.Sections)
            {
                // This is set inside the loop, so an Inf with no sections writes nothing and
                // leaves the writer's NewLine unchanged.
                outstream.NewLine = "\r\n";

                outstream.WriteLine("[" + section.Name + "]");
                foreach (Value value in section.Items)
                {
                    // Nothing is escaped, so an '=' inside a name moves on reload: name "a=b" with
                    // content "c" is written as "a=b=c" and read back as name "a", content "b=c".
                    outstream.WriteLine(value.Name + "=" + value.Content);
                }
                // The blank separator is harmless on reload because lines without '=' are skipped.
                outstream.WriteLine();
            }
        }

        public static void SaveInf(Inf inf, String path)
        {
            // The stream is opened in create_always mode with write access and is disposed along
            // with the writer.
            using (StreamWriter sw = new StreamWriter(new PseudoFileStream(path, FileMode.create_always, FileAccess.write)))
            {
                SaveInf(inf, sw);
            }
        }

        public void SaveInf(StreamWriter outstream)
        {
            SaveInf(this, outstream);
        }

        public void SaveInf(String path)
        {
            using (StreamWriter sr = new StreamWriter(new PseudoFileStream(path, FileMode.create_always, FileAccess.write)))
            {
                SaveInf(sr);
            }
        }

        public class Section
        {
            public String Name;
            public InfValueCollection Items = new InfValueCollection();

            /// <summary>
            /// Follows the same false-and-null rule as TryGetSection, but for values within this
            /// section.
            /// </summary>
            public bool TryGetValue(string name, out Value val)
            {
                try
                {
                    val = Items[name];
                    return val != null;

                }
                catch (Exception)
                {
                    val = null;
                    return false;
                }
            }

            public Section(string n) { Name = n; }
        }

        public class Value
        {
            public String Name;
            public String Content;

            public Value(string n, string c)
            {
                Name = n;
                Content = c;
            }
        }

        /// <summary>
        /// Wraps a List, so duplicate sections are allowed and order is kept.
        /// </summary>
        public class InfSectionCollection : ICollection<Section>
        {
            List<Section> items = new List<Section>();

            /// <summary>
            /// Uses string equality, which is case-sensitive: "Strings" does not match "strings".
            /// Returns null when no section matches.
            /// </summary>
            public Section this[string name]
            {
                get
                {
                    foreach (Section sect in items)
                    {
                        if (sect.Name == name)
                        {
                            return sect;
                        }
                    }

                    return null;
                }
            }

            /// <summary>
            /// An out-of-range index throws the List's ArgumentOutOfRangeException.
            /// </summary>
            public Section this[int index]
            {
                get { return items[index]; }
            }

            public int Count
            {
                get { return items.Count; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            public void Add(Section item)
            {
                items.Add(item);
            }

            public void AddRange(Section[] sections)
            {
                items.AddRange(sections);
            }

            public void Clear()
            {
                items.Clear();
            }

            public bool Contains(Section item)
            {
                return items.Contains(item);
            }

            public void CopyTo(Section[] array, int arrayIndex)
            {
                items.CopyTo(array, arrayIndex);
            }

            public IEnumerator<Section> GetEnumerator()
            {
                return items.GetEnumerator();
            }

            public bool Remove(Section item)
            {
                return items.Remove(item);
            }

            /// <summary>
            /// Looks up the item at the index, then removes the first equal entry. Section does not
            /// override Equals, so that is the same instance. An out-of-range index throws rather
            /// than returning false.
            /// </summary>
            public bool RemoveAt(int index)
            {
                return Remove(this[index]);
            }

            System.Collections.IEnumerator IEnumerable.GetEnumerator()
            {
                return items.GetEnumerator();
            }
        }

        /// <summary>
        /// Mirrors InfSectionCollection for the values inside one section, including duplicate
        /// names and insertion order.
        /// </summary>
        public class InfValueCollection : ICollection<Value>
        {
            List<Value> items = new List<Value>();

            /// <summary>
            /// Case-sensitive, first match wins, null when none matches.
            /// </summary>
            public Value this[string name]
            {
                get
                {
                    foreach (Value val in items)
                    {
                        if (val.Name == name)
                        {
                            return val;
                        }
                    }

                    return null;
                }
            }

            public Value this[int index]
            {
                get { return items[index]; }
            }

            public int Count
            {
                get { return items.Count; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            public void Add(Value item)
            {
                items.Add(item);
            }

            public void AddRange(Value[] values)
            {
                items.AddRange(values);
            }

            public void Clear()
            {
                items.Clear();
            }

            public bool Contains(Value item)
            {
                return items.Contains(item);
            }

            public void CopyTo(Value[] array, int arrayIndex)
            {
                items.CopyTo(array, arrayIndex);
            }

            public IEnumerator<Value> GetEnumerator()
            {
                return items.GetEnumerator();
            }

            public bool Remove(Value item)
            {
                return items.Remove(item);
            }

            /// <summary>
            /// Like the section version, this removes by the item at the index and throws when the
            /// index is out of range.
            /// </summary>
            public bool RemoveAt(int index)
            {
                return Remove(this[index]);
            }

            System.Collections.IEnumerator IEnumerable.GetEnumerator()
            {
                return items.GetEnumerator();
            }
        }
    }
}
