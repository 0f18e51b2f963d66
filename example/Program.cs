/*
 * Prints sample configuration values to the console: a connection string, a retry count, pairs
 * read from colors.txt beside the program, and the greeting text shown whole and split into lines,
 * each with a fallback.
 */
using System;
using System.IO;
using Configuration;

Console.WriteLine("Connection string: " + ConfigurationHelper.GetConnectionString("Main"));
Console.WriteLine("Retries: " + ConfigurationHelper.GetValueFromAppSettings("Retries", 0));
Console.WriteLine("Colors: " + string.Join(", ", ConfigurationHelper.GetDictionaryFromFile(Path.Combine(AppContext.BaseDirectory, "colors.txt"), null)));
Console.WriteLine("Text: " + ConfigurationHelper.GetTextFromFile("greeting", "none"));
Console.WriteLine("Lines: " + string.Join(" / ", ConfigurationHelper.GetLinesFromFile("greeting", new string[0])));
