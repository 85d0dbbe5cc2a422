// Stand-in for the controller SDK and the host program: reads the files of a virtual controller,
// a folder with controller.txt (key=value lines), MOC.cfg (the motion configuration) and SYSTEM/
// (the controller's disk). Both the SDK stand-in and the host stand-in read through this class.
using System;
using System.Collections.Generic;
using System.IO;

namespace DRAVEVIO.Robotics.Controllers
{
	internal static class VirtualControllerFiles
	{
		/// <summary>
		/// The key=value lines of the folder's controller.txt; lines starting with # are skipped.
		/// </summary>
		internal static Dictionary<string, string> ReadSettings(string folder)
		{
			string path = Path.Combine(folder, "controller.txt");
			if (!File.Exists(path))
				throw new GenericControllerException("No virtual controller in " + folder);
			var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string line in File.ReadAllLines(path))
			{
				int eq = line.IndexOf('=');
				if (line.TrimStart().StartsWith("#") || eq < 0)
					continue;
				settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
			return settings;
		}

		internal static string Setting(string folder, string key)
		{
			string value;
			return ReadSettings(folder).TryGetValue(key, out value) ? value : string.Empty;
		}

		/// <summary>
		/// Parses a CFG file into type name -> instance name -> attribute -> value. An instance
		/// starts at -name; a trailing backslash continues a line; an attribute without a value
		/// reads "TRUE".
		/// </summary>
		internal static Dictionary<string, Dictionary<string, Dictionary<string, string>>> ReadCfg(string path)
		{
			var types = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
			Dictionary<string, Dictionary<string, string>> type = null;
			Dictionary<string, string> instance = null;
			string[] lines = File.ReadAllLines(path);
			for (int i = 1; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				while (line.EndsWith("\\") && i + 1 < lines.Length)
					line = line.Substring(0, line.Length - 1) + " " + lines[++i].Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				if (!line.StartsWith("-") && line.EndsWith(":"))
				{
					type = new Dictionary<string, Dictionary<string, string>>();
					types[line.TrimEnd(':')] = type;
					continue;
				}
				List<string> tokens = Tokenize(line);
				for (int t = 0; t < tokens.Count; t++)
				{
					string attribute = tokens[t].Substring(1);
					string value = "TRUE";
					if (t + 1 < tokens.Count && !IsAttribute(tokens[t + 1]))
						value = tokens[++t];
					if (attribute == "name")
					{
						instance = new Dictionary<string, string>();
						type[value] = instance;
					}
					instance[attribute] = value;
				}
			}
			return types;
		}

		private static bool IsAttribute(string token)
		{
			return token.Length > 1 && token[0] == '-' && char.IsLetter(token[1]);
		}

		/// <summary>
		/// Splits on white space, keeping quoted values whole (without their quotes).
		/// </summary>
		private static List<string> Tokenize(string line)
		{
			var tokens = new List<string>();
			int i = 0;
			while (i < line.Length)
			{
				if (char.IsWhiteSpace(line[i]))
				{
					i++;
					continue;
				}
				int start = i;
				if (line[i] == '"')
				{
					int end = line.IndexOf('"', i + 1);
					if (end < 0)
						end = line.Length;
					tokens.Add(line.Substring(i + 1, end - i - 1));
					i = end + 1;
					continue;
				}
				while (i < line.Length && !char.IsWhiteSpace(line[i]))
					i++;
				tokens.Add(line.Substring(start, i - start));
			}
			return tokens;
		}
	}
}
