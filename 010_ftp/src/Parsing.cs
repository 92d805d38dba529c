/*
 * Splits command text into tokens, filters names against a '*' pattern and resolves '/' paths.
 * ParseString walks the input one character at a time, using IsWhiteSpace to end tokens,
 * GetQuotedString for quoted pieces and ProcessEscapedChar for backslash escapes. GlobbedFileList
 * cuts the pattern into literal pieces with GetParts, then MatchParts narrows the names one piece
 * per recursion level. GetNormalizedPath resolves a new path against a current one, and
 * StrippedLocalDirList lists a local directory as relative names. All methods are static and share
 * no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ftp
{
    public static class Parsing
    {
        /// <summary>
        /// Character Classification and Conversion Functions
        /// </summary>
        public static bool IsWhiteSpace(string s)
        {
            bool IsWhitespaceVal = true;

            // An empty string counts as whitespace, so a loop that skips whitespace also checks
            // for an empty input.
            if (s != "")
            {
                // Only the first character is classified, so callers pass the remaining input and
                // this tests its head.
                switch(s[0])
                {
                    case '\t':
                    case '\n':
                    case '\v':
                    case '\f':
                    case '\r':
                    case ' ':
                        break;
                    default:
                        IsWhitespaceVal = false;
                        break;
                }
            }
            return (IsWhitespaceVal);
        }

        /// <summary>
        /// Consumes input from the front and builds each token in tokenpart; for example a "b c" d\
        /// e yields the three tokens a, b c and d e.
        /// </summary>
        public static string[] ParseString(string input)
        {
            List<string> tokens = new List<string>();
            string tokenpart = "";
            
            while (input != "")
            {
                if (IsWhiteSpace(input))
                {
                    if (tokenpart != "")
                    {
                        tokens.Add(tokenpart);
                        tokenpart = "";
                    }
                    // Runs of whitespace collapse, so several spaces between words never produce
                    // empty tokens.
                    while ((input != "") && IsWhiteSpace(input))
                    {
                        input = input.Substring(1);
                    }
                }
                else if (input.StartsWith("\""))
                {
                    tokenpart = "";
                    // The quoted content becomes a token of its own, even when empty, and
                    // GetQuotedString advances input past the closing quote.
                    tokens.Add(GetQuotedString('\"', ref input));
                }
                else if (input.StartsWith("'"))
                {
                    tokenpart = "";
                    tokens.Add(GetQuotedString('\'', ref input));
                }
                else if (input.StartsWith(@"\"))
                {
                    // After this call the head of input is the escaped character itself, or a
                    // control character for \t, \v, \f, \r and \n, and it is appended literally,
                    // so an escaped space or quote neither ends the token nor starts a quoted
                    // string.
                    ProcessEscapedChar(ref input);
                    if (input.Length > 0)
                    {
                        tokenpart += input.Substring(0, 1);
                        input = input.Substring(1);
                    }
                }
                else
                {
                    tokenpart += input.Substring(0, 1);
                    input = input.Substring(1);
                }
            }
            if (tokenpart != "")
            {
                // Flushes the last token when the input ends without trailing whitespace.
                tokens.Add(tokenpart);
            }

            return (tokens.ToArray());
        }

        private static string GetQuotedString(char quote, ref string input)
        {
            string tokenpart = "";

            // Drops the opening quote; everything up to the next matching quote is copied as is,
            // so the other quote kind and backslashes inside are not treated specially.
            input = input.Substring(1);
            while ((input != "") && (!input.StartsWith(quote.ToString())))
            {
                tokenpart += input.Substring(0, 1);
                input = input.Substring(1);
            }
            // An unterminated quote takes the rest of the input, and only a closing quote that is
            // present is consumed.
            if (input != "")
            {
                input = input.Substring(1);
            }

            return (tokenpart);
        }

        private static void ProcessEscapedChar(ref string input)
        {
            if (input.StartsWith(@"\"))
            {
                // Removes the backslash, leaving the escaped character at the head of input for
                // the caller to copy.
                input = input.Substring(1);
                // A backslash that is the last character of the input escapes nothing.
                if (input == "")
                {
                    return;
                }
                switch(input.Substring(0,1))
                {
                    case " ":
                        break;
                    case "t":
                        input = input.Substring(1);
                        // The letter is replaced in place by its control character so the caller
                        // copies one character either way.
                        input = input.Insert(0, "\t");
                        break;
                    case "v":
                        input = input.Substring(1);
                        input = input.Insert(0, "\v");
                        break;
                    case "f":
                        input = input.Substring(1);
                        input = input.Insert(0, "\f");
                        break;
                    case "r":
                        input = input.Substring(1);
                        input = input.Insert(0, "\r");
                        break;
                    case "n":
                        input = input.Substring(1);
                        input = input.Insert(0, "\n");
                        break;
                    // Any other escaped character is kept as plain text, so \x yields x.
                    default:
                        break;
                }
            }
        }

        public static string[] GlobbedFileList(string wildcardfilename, string[] names)
        {
            string[] parts;

            if (wildcardfilename == "")
            {
                // An empty pattern matches every name and returns the same array.
                return (names);
            }

            parts = GetParts(wildcardfilename);
            return (MatchParts(parts, names, 0));
        }

        /// <summary>
        /// Each '*' becomes an empty-string marker between literal pieces; for example a*b.txt
        /// gives "a", "", "b.txt", and **x gives "", "", "x".
        /// </summary>
        private static string[] GetParts(string wildcardfilename)
        {
            List<string> parts = new List<string>();
            string part = "";

            while (wildcardfilename != "")
            {
                if (wildcardfilename.StartsWith("*"))
                {
                    if (part != "")
                    {
                        parts.Add(part);
                    }
                    parts.Add("");
                    part = "";
                }
                else
                {
                    part += wildcardfilename.Substring(0, 1);
                }
                wildcardfilename = wildcardfilename.Substring(1);
            }

            if (part != "")
            {
                parts.Add(part);
            }

            return (parts.ToArray());
        }

        private static string[] MatchParts(string[] parts, string[] names, int level)
        {
            List<string> matches = new List<string>();

            // Skips '*' markers; once no literal piece remains, the names that reached this level
            // all match.
            while ((level < parts.Length) && (parts[level] == ""))
            {
                level++;
            }

            if (level >= parts.Length)
            {
                return (names);
            }

            {
                for (int x = 0; x < names.Length; x++)
                {
                    if (parts[level] == "")
                    {
                        matches.Add(names[x]);
                    }
                    else
                    {
                        // A pattern with no '*' needs an exact name match.
                        if (parts.Length == 1)
                        {
                            if (names[x] == parts[level])
                            {
                                matches.Add(names[x]);
                            }
                        }
                        else if ((level == 0) && (parts[level] != ""))
                        {
                            // A pattern that does not begin with '*' anchors its first piece at
                            // the start of the name.
                            if (names[x].StartsWith(parts[level]))
                            {
                                matches.Add(names[x]);
                            }
                        }
                        else if (level == parts.Length - 1)
                        {
                            // The last piece is anchored at the end of the name; for a*b.txt on
                            // ab.txt, a.c and xb.txt, level 0 keeps ab.txt and a.c and this step
                            // keeps only ab.txt.
                            if (names[x].EndsWith(parts[level]))
                            {
                                matches.Add(names[x]);
                            }
                        }
                        else
                        {
                            // Tries every start position where a substring of the piece's length
                            // fits, stopping at the first hit so a name is added once.
                            for (int y = 0; y < names[x].Length - (parts[level].Length - 1); y++)
                            {
                                string sub = names[x].Substring(y, parts[level].Length);
                                if (sub == parts[level])
                                {
                                    matches.Add(names[x]);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (level < parts.Length - 1)
                {
                    // Passes only the survivors to the next piece, so each level can only narrow
                    // the list.
                    return (MatchParts(parts, matches.ToArray(), level + 1));
                }
                else
                {
                    return (matches.ToArray());
                }
            }
        }

        /// <summary>
        /// Resolves newpath against oldpath and always returns a path that starts and ends with
        /// '/'; for example /pub/docs with ../img//x gives /pub/img/x/.
        /// </summary>
        public static string GetNormalizedPath(string oldpath, string newpath)
        {
            List<string> parts = new List<string>();
            List<string> containers;

            parts.AddRange(newpath.Split(new char[] { '/' }));

            // reduce multiple contiguous '/' to single '/'
            for (int x = 1; x < parts.Count; x++)
            {
                // Checks the count again because RemoveAt shrinks the list while x stays put.
                while ((x < parts.Count) && (parts[x] == ""))
                {
                    parts.RemoveAt(x);
                }
            }

            if ((parts.Count > 0) && (parts[0] == ""))
            {
                // A leading '/' makes newpath absolute, so resolution starts from the root.
                oldpath = ""; // entirely new path
                parts.RemoveAt(0); // remove empty first element after split
            }

            // iterate parts, adjusting containers as we go
            containers = new List<string>();
            containers.AddRange(oldpath.Split(new char[] { '/' }));
            for (int x = 0; x < containers.Count; x++)
            {
                while ((x < containers.Count) && (containers[x] == ""))
                {
                    containers.RemoveAt(x);
                }
            }

            for (int x = 0; x < parts.Count; x++)
            {
                switch (parts[x])
                {
                    case "..":
                        // A ".." at the root is ignored, so the path never climbs above "/".
                        if (containers.Count > 0)
                        {
                            containers.RemoveAt(containers.Count - 1);
                        }
                        break;
                    case ".":
                        break;
                    default:
                        containers.Add(parts[x]);
                        break;
                }
            }

            oldpath = "/";
            for (int x = 0; x < containers.Count; x++)
            {
                oldpath = oldpath + containers[x] + "/";
            }

            return (oldpath);
        }

        public static string[] StrippedLocalDirList(string dir)
        {
            string[] entries;

            entries = Directory.GetFileSystemEntries(dir);
            for (int x = 0; x < entries.Length; x++)
            {
                // Directory.GetFileSystemEntries returns paths that start with dir, so cutting
                // that prefix and one leading separator of either kind leaves names such as a.txt
                // for both C:\tmp and C:\tmp\.
                entries[x] = entries[x].Substring(dir.Length);
                if (entries[x].StartsWith(@"\") || entries[x].StartsWith(@"/"))
                {
                    entries[x] = entries[x].Substring(1);
                }
            }

            return (entries);
        }
    }
}
