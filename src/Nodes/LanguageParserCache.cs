/*
 * Wraps a parser of type T and keeps its results per file, so text read through a StreamReader
 * over a FileStream is parsed again only when the file's last write time has changed or the
 * UseCache flag is missing. Other readers go straight to the inner parser. One inner parser is
 * created on first use and shared by every cache of the same T, since the field is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Talnovia.ServiceModel;

namespace Mirelio.Nodes
{
    public class LanguageParserCache<T> : ServiceObject, ILanguageParser
        where T : ILanguageParser, new()
    {
        private static T _innerParser;

        public class CacheEntry
        {
            public object ParseResult;
            public string FileName;
            public DateTime LastEdit;
        }

        /// <summary>
        /// Keyed by the FileStream's Name, the same string used for the last-write-time lookup.
        /// </summary>
        protected Dictionary<string, CacheEntry> _entries;

        public LanguageParserCache()
        {
            _entries = new Dictionary<string, CacheEntry>();
        }

        protected ILanguageParser InnerParser
        {
            get
            {
                if (_innerParser == null)
                    _innerParser = new T();
                return _innerParser;
            }
        }

        #region ILanguageParser Members

        public object Parse(TextReader inputText, LanguageParseFlags flags)
        {
            StreamReader sr = inputText as StreamReader;
            if (sr != null)
            {
                FileStream fstream = sr.BaseStream as FileStream;
                if (fstream != null)
                {
                    // Determine cache status
                    CacheEntry entry;
                    DateTime lastWriteTime = File.GetLastWriteTime(fstream.Name);
                    // A hit needs all four: a stored entry, the UseCache flag, an unchanged last
                    // write time and a stored result; without UseCache the file is parsed again
                    // but the new result is still stored.
                    if (_entries.TryGetValue(fstream.Name, out entry) && 
                        (flags & LanguageParseFlags.UseCache) != 0 && 
                        lastWriteTime == entry.LastEdit &&
                        entry.ParseResult != null)
                    {
                        return entry.ParseResult;
                    }

                    // A missed lookup leaves entry null, so this runs only the first time a file
                    // name is seen.
                    if (entry == null)
                    {
                        entry = new CacheEntry();
                        entry.FileName = fstream.Name;
                        _entries[entry.FileName] = entry;
                    }

                    // Parse text
                    object result = InnerParser.Parse(inputText, flags);
                    // Partial results are returned but not cached, and LastEdit keeps its earlier
                    // value.
                    if (result is IParseResult && ((IParseResult)result).IsPartial)
                        entry.ParseResult = null;
                    else
                    {
                        entry.LastEdit = lastWriteTime;
                        entry.ParseResult = result;
                    }
                    return result;
                }
            }
            return InnerParser.Parse(inputText, flags);
        }

        #endregion

        #region INamed Members

        public string Name
        {
            get { return "Cache"; }
        }

        #endregion
    }
}
