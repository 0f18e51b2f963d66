/*
 * Reads settings from the application's config file and from plain text files. Connection strings
 * and app settings are looked up once per key and then cached for the whole process. The typed
 * app-setting lookup falls back to a caller-supplied default, and the connection-string lookup
 * uses it to read a suffix appended to every name. Text readers return the caller's default when a
 * file is absent or has no usable lines.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace Configuration
{
	/// <summary>
	/// Provides helper routines for configuration management
	/// </summary>
	public static class ConfigurationHelper
	{
		#region Call to Application Settings
		public static string GetConnectionString(string key)
		{
			// The suffix is empty when unset; a request for "Main" with suffix "Test" looks up
			// "MainTest".
			string connectionStringSuffix = GetValueFromAppSettings<string>("ConnectionStringSuffix", string.Empty);

			string fullKey = key + connectionStringSuffix;

			// The cache is keyed by the unsuffixed name, and a missing entry is stored as null, so
			// later calls for that name throw without reading configuration again.
			string connectionString = _innerCacheConnectionStrings.GetOrAdd(key,
				(k) =>
				{
					var setting = ConfigurationManager.ConnectionStrings[fullKey];

					if (setting == null)
						return null;

					return setting.ConnectionString;
				});

			if (connectionString == null)
				throw new Exception(string.Format("Connection string '{0}' is not present.", fullKey));

			return connectionString;
		}

		/// <summary>
		/// Gets the value from application settings.
		/// Supports only short, int, long, double, bool, System.Enum, TimeSpan and string types
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The default value.</param>
		public static T GetValueFromAppSettings<T>(
			string key,
			T defaultValue)
		{
			// Raw strings are cached for the process lifetime, including null for absent keys, so
			// later edits to the configuration are not seen.
			string stringValue = _innerCacheAppSettings.GetOrAdd(key,
				(k) => ConfigurationManager.AppSettings[k]);


			if (String.IsNullOrEmpty(stringValue))
				return defaultValue;

			if (typeof(T) == typeof(string))
				return (T)((object)stringValue);

			// From here the target type comes from the runtime type of defaultValue, so a null
			// default with a non-string T ends at the NotSupportedException. Malformed text throws
			// from the Parse calls.
			if (defaultValue is short)
				return (T)((object)short.Parse(stringValue));

			if (defaultValue is int)
				return (T)((object)int.Parse(stringValue));

			if (defaultValue is long)
				return (T)((object)long.Parse(stringValue));

			if (defaultValue is double)
				return (T)((object)double.Parse(stringValue));

			// Enum names match case-insensitively.
			if (defaultValue is Enum)
				return (T)Enum.Parse(typeof(T), stringValue, true);

			if (defaultValue is bool)
				return (T)((object)bool.Parse(stringValue));

			if (defaultValue is TimeSpan)
				return (T)((object)TimeSpan.Parse(stringValue));

			throw new NotSupportedException("The type is not supported!");
		}
		#endregion

		#region From Text File In CFG Folder
		public static Dictionary<string, string> GetDictionaryFromFile(string filePath, Dictionary<string, string> defaultValue)
		{
			if (File.Exists(filePath))
			{
				string[] fileRecords = GetLinesFromText(File.ReadAllText(filePath), null);

				if (fileRecords != null && fileRecords.Length > 0)
				{
					Dictionary<string, string> records = new Dictionary<string, string>();
					for (int i = 0; i < fileRecords.Length; i++)
					{
						// The whole line is lowercased, so keys and values both lose case. Empty
						// fields are dropped, so "a||b" gives key "a" with value "b", and "a"
						// alone gives an empty value. Fields after the second are ignored.
						string[] pair = fileRecords[i].ToLower().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
						if (pair != null && pair.Length > 0 && !string.IsNullOrEmpty(pair[0]))
							records[pair[0]] = pair.Length == 1 ? string.Empty : pair[1];
					}

					return records;
				}
			}

			return defaultValue;
		}

		public static string GetTextFromFile(string key, string defaultValue)
		{
			// The file is "<key>.cfgtxt" in the application base directory, and an empty file also
			// yields the default.
			string onlyFileName = string.Format("{0}.cfgtxt", key);

			string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, onlyFileName);

			var value = LoadStringFromFile(fullPath);

			if (!string.IsNullOrEmpty(value))
				return value;

			return defaultValue;
		}

		public static string LoadStringFromFile(string path)
		{
			if (File.Exists(path))
			{
				using (TextReader tr = new StreamReader(path))
				{
					return tr.ReadToEnd();
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the lines of the configuration file
		/// </summary>
		public static string[] GetLinesFromFile(string key, string[] defaultValue)
		{
			string onlyFileName = string.Format("{0}.cfgtxt", key);

			string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, onlyFileName);

			if (File.Exists(fullPath))
			{
				return GetLinesFromText(File.ReadAllText(fullPath), defaultValue);
			}

			return defaultValue;
		}

		/// <summary>
		/// Gets the lines of the configuration file
		/// </summary>
		/// <param name="filePath">The file path.</param>
		public static string[] GetLinesFromTextFile(string filePath, string[] defaultValue)
		{
			if (File.Exists(filePath))
			{
				return GetLinesFromText(File.ReadAllText(filePath), defaultValue);
			}

			return defaultValue;
		}

		/// <summary>
		/// Gets the lines 
		/// </summary>
		public static string[] GetLinesFromText(string text, string[] defaultValue)
		{
			string[] lines = defaultValue;

			if (!string.IsNullOrEmpty(text))
			{
				// Replacing carriage returns with newlines turns "a\r\nb" into "a\n\nb", which the
				// later replacements shrink to "a\nb". The split drops any remaining blank lines
				// but keeps lines of only spaces.
				text = text.Replace("\r", "\n");
				text = text.Replace("\r", "\n");
				text = text.Replace("\n\n", "\n");
				text = text.Replace("\n\n", "\n");

				lines = text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

				if (lines.Length == 0)
					lines = defaultValue;
			}

			return lines;
		}
		#endregion

		#region Inner variables
		private static ConcurrentDictionary<string, string> _innerCacheConnectionStrings = new ConcurrentDictionary<string, string>();
		private static ConcurrentDictionary<string, string> _innerCacheAppSettings = new ConcurrentDictionary<string, string>();
		#endregion
	}
}
