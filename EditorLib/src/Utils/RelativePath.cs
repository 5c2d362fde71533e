/*
 * Computes a relative path between two absolute paths. Both are split into name lists, last name
 * first, using two static buffers shared by every call and emptied in a finally block.
 * MatchPathLists then drops the part the lists have in common.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Editor.Utils
{
    public static class RelativePath
    {
        private static readonly IList<string> _fromLists = new List<string>();
        private static readonly IList<string> _toLists = new List<string>();

        /// <summary>
        /// Changes absolute path to the relative one
        /// </summary>
        /// <param name="from">reference directory path, must be absolute</param>
        /// <param name="to">target directory of file path, must be absolute</param>
        /// <returns>Relative path</returns>
        public static string GetRelativePath(string from, string to)
        {
            // validate arguments
            if (!Path.IsPathRooted(from))
            {
                throw new ArgumentException("from is expected to be absolute path", from);
            }
            if (!Path.IsPathRooted(to))
            {
                throw new ArgumentException("to is expected to be absolute path", to);
            }
            string fromRoot = Path.GetPathRoot(from);
            string toRoot = Path.GetPathRoot(to);
            // Different roots, such as C:\ and D:\, have no relative form, so the absolute target
            // is returned unchanged.
            if (!fromRoot.Equals(toRoot, StringComparison.InvariantCultureIgnoreCase))
            {
                return to;
            }
            string ret;
            try
            {
                // obtain path lists
                FillPathList(from, _fromLists);
                FillPathList(to, _toLists);
                // match the path lists
                ret = MatchPathLists(_fromLists, _toLists);
            }
            finally
            {
                _fromLists.Clear();
                _toLists.Clear();
            }
            // Identical paths leave nothing after matching, so "." is returned to mean the same
            // location.
            if (ret.Equals(""))
            {
                return ".";
            }
            return ret;
        }

        /// <summary>
        /// Fills the list with the leaf first, so C:\a\b\c.txt gives c.txt, b, a; the root's empty
        /// file name is skipped.
        /// </summary>
        private static void FillPathList(string path, IList<string> pathList)
        {
            pathList.Clear();
            string str = Path.GetFileName(path);
            if (str != null && str.Length > 0)
            {
                pathList.Add(str);
            }
            for (string dir = Path.GetDirectoryName(path); dir != null; dir = Path.GetDirectoryName(dir))
            {
                str = Path.GetFileName(dir);
                if (str != null && str.Length > 0)
                {
                    pathList.Add(str);
                }
            }
        }

        /// <summary>
        /// Walks both lists from the root end while names match, ignoring case. Each unmatched name
        /// left in r adds "..", and the unmatched names of f follow, root side first. Example:
        /// C:\a\b to C:\a\c\d gives r=[b,a] and f=[d,c,a], stops at i=0, j=1, and yields ..\c\d.
        /// </summary>
        private static string MatchPathLists(IList<string> r, IList<string> f)
        {
            int i, j;
            string path = "";

            for (i = r.Count - 1, j = f.Count - 1; i >= 0 && j >= 0; --i, --j)
            {
                if (!r[i].Equals(f[j], StringComparison.InvariantCultureIgnoreCase))
                {
                    break;
                }
            }
            for (; i >= 0; --i)
            {
                path += ".." + Path.DirectorySeparatorChar;
            }
            // The last name gets no trailing separator. When f is fully matched, j is -1 and
            // nothing is appended.
            if (j >= 0)
            {
                for (; j >= 1; --j)
                {
                    path += f[j] + Path.DirectorySeparatorChar;
                }
                path += f[j];
            }

            return path;
        }
    }
}
