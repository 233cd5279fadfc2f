/*
 * String helpers for file paths that treat both / and \ as separators, plus directory creation and
 * file-name cleanup.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace jalrofen.util
{
	public static class FileSystem
	{
		public static string getDirectory(string path)
		{
			int lastIndex = path.LastIndexOfAny(new char[] { '/', '\\' });
			// For example, a/b/c.txt gives a/b; a path with no separator makes Substring throw.
			return path.Substring(0, lastIndex);
		}

		public static string getPathFilename(string path)
		{
			int lastIndex = path.LastIndexOfAny(new char[] { '/', '\\' });
			// With no separator, lastIndex is -1 and the whole string is returned.
			return path.Substring(lastIndex + 1);
		}

		public static void ensurePath(string path)
		{
			if(!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
		}

		public static string normalizePath(string path)
		{
			return path.Replace("\\", "/");
		}

		public static string removeExtension(string fileName)
		{
			int lastIndex = fileName.LastIndexOf(".");
			// Only the last dot counts: a.tar.gz gives a.tar.
			return fileName.Substring(0, lastIndex == -1 ? fileName.Length : lastIndex);
		}

		public static string getExtension(string fileName)
		{
			int lastIndex = fileName.LastIndexOf(".");
			// No dot, or a dot as the last character, yields an empty string.
			if(lastIndex == -1 || lastIndex == fileName.Length - 1)
			{
				return "";
			}
			return fileName.Substring(lastIndex + 1);
		}

		public static string cleanFileName(string raw)
		{
			// Each disallowed character becomes a space, runs of whitespace collapse and ends are
			// trimmed; for example, a/b:c becomes a b c.
			string withReplacement = Regex.Replace(raw, @"[^A-Za-z0-9 _-]", " ");
			string singleSpaced = Regex.Replace(withReplacement, @"\s+", " ");
			return singleSpaced.Trim();
		}
	}
}
