/*
 * xUnit tests for ConfigurationHelper that check typed reads from app settings, parsing of pair
 * files, and reading text and lines from files. Each read passes a default that is returned when
 * the source is absent or holds nothing usable. Files are first written beside the test program by
 * Write, which the bare-name readers expect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Configuration.Tests
{
	public class ConfigurationHelperTests
	{
		/// <summary>
		/// Writes a file beside the test program and returns its path.
		/// </summary>
		private static string Write(string name, string text)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name);
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>
		/// No test writes this file, so loaders see a path that does not exist.
		/// </summary>
		private static readonly string Missing = Path.Combine(AppContext.BaseDirectory, "missing.txt");

		[Fact]
		public void GetConnectionStringAddsSuffix()
		{
			Assert.Equal("Server=test", ConfigurationHelper.GetConnectionString("Db"));
		}

		[Fact]
		public void GetConnectionStringThrowsWhenMissing()
		{
			// Assert.Throws matches the exact type, so the helper must throw plain Exception; the
			// message shows the requested name with a Test suffix.
			var error = Assert.Throws<Exception>(() => ConfigurationHelper.GetConnectionString("None"));
			Assert.Equal("Connection string 'NoneTest' is not present.", error.Message);
		}

		[Fact]
		public void GetValueFromAppSettingsConvertsEachType()
		{
			// The default's type selects T, so the stored text must convert to each type here;
			// 9000000000 exceeds int range and needs a 64-bit parse.
			Assert.Equal((short)7, ConfigurationHelper.GetValueFromAppSettings("Short", (short)0));
			Assert.Equal(42, ConfigurationHelper.GetValueFromAppSettings("Int", 0));
			Assert.Equal(9000000000L, ConfigurationHelper.GetValueFromAppSettings("Long", 0L));
			Assert.Equal(1.5, ConfigurationHelper.GetValueFromAppSettings("Double", 0.0));
			Assert.True(ConfigurationHelper.GetValueFromAppSettings("Bool", false));
			Assert.Equal(DayOfWeek.Friday, ConfigurationHelper.GetValueFromAppSettings("Day", DayOfWeek.Monday));
			Assert.Equal(TimeSpan.FromSeconds(90), ConfigurationHelper.GetValueFromAppSettings("Span", TimeSpan.Zero));
			Assert.Equal("hello", ConfigurationHelper.GetValueFromAppSettings("Text", "x"));
		}

		[Fact]
		public void GetValueFromAppSettingsDefaultsAndRejects()
		{
			Assert.Equal(5, ConfigurationHelper.GetValueFromAppSettings("Absent", 5));
			// An empty setting falls back to the default just like an absent one.
			Assert.Equal("x", ConfigurationHelper.GetValueFromAppSettings("Empty", "x"));
			// Decimal is not a converted type, so the call throws even though the key exists.
			Assert.Throws<NotSupportedException>(() => ConfigurationHelper.GetValueFromAppSettings("Int", 0m));
		}

		[Fact]
		public void GetDictionaryFromFileLowercasesAndSplits()
		{
			// Keys and values are lowercased, the blank line is skipped, "A|B|C" keeps only its
			// first two parts, and the bare "Key" line later replaces "key|x" with an empty value.
			var records = ConfigurationHelper.GetDictionaryFromFile(Write("pairs.txt", "Name|Value\n\nA|B|C\r\nkey|x\nKey"), null);
			Assert.Equal(new Dictionary<string, string> { { "name", "value" }, { "a", "b" }, { "key", "" } }, records);
		}

		[Fact]
		public void GetDictionaryFromFileDefaults()
		{
			var defaultValue = new Dictionary<string, string>();
			// Both a missing file and one holding only line breaks return the very default
			// instance.
			Assert.Same(defaultValue, ConfigurationHelper.GetDictionaryFromFile(Missing, defaultValue));
			Assert.Same(defaultValue, ConfigurationHelper.GetDictionaryFromFile(Write("blank.txt", "\r\n\n"), defaultValue));
		}

		[Fact]
		public void GetTextFromFileReadsCfgtxt()
		{
			string path = Write("text.cfgtxt", "some text");
			// The bare name resolves to text.cfgtxt beside the program, while LoadStringFromFile
			// takes a full path.
			Assert.Equal("some text", ConfigurationHelper.GetTextFromFile("text", "x"));
			Assert.Equal("some text", ConfigurationHelper.LoadStringFromFile(path));
		}

		[Fact]
		public void GetTextFromFileDefaults()
		{
			Write("empty.cfgtxt", "");
			Assert.Equal("x", ConfigurationHelper.GetTextFromFile("empty", "x"));
			Assert.Equal("x", ConfigurationHelper.GetTextFromFile("absent", "x"));
			// A missing file gives null rather than an exception.
			Assert.Null(ConfigurationHelper.LoadStringFromFile(Missing));
		}

		[Fact]
		public void GetLinesReadsEachSource()
		{
			string path = Write("lines.cfgtxt", "a\nb");
			Assert.Equal(new[] { "a", "b" }, ConfigurationHelper.GetLinesFromFile("lines", null));
			Assert.Equal(new[] { "a", "b" }, ConfigurationHelper.GetLinesFromTextFile(path, null));
			// \n, \r\n and a lone \r all end a line, and empty lines are dropped, leaving four
			// entries.
			Assert.Equal(new[] { "a", "b", "c", "d" }, ConfigurationHelper.GetLinesFromText("a\nb\r\nc\r\r\n\nd\r", null));
		}

		[Fact]
		public void GetLinesDefaults()
		{
			string[] defaultValue = { "x" };
			// Text made only of line breaks, and null text, both yield the default instance.
			Assert.Same(defaultValue, ConfigurationHelper.GetLinesFromText("\r\n\r", defaultValue));
			Assert.Same(defaultValue, ConfigurationHelper.GetLinesFromText(null, defaultValue));
			Assert.Same(defaultValue, ConfigurationHelper.GetLinesFromFile("absent", defaultValue));
			Assert.Same(defaultValue, ConfigurationHelper.GetLinesFromTextFile(Missing, defaultValue));
		}
	}
}
