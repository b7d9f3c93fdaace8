// Stand-in for the Standalone File Browser plug-in: no dialog; answers the default file to save and the newest file to open.
using System;
using System.IO;
using UnityEngine;

namespace SFB
{
	public static class StandaloneFileBrowser
	{
		// directory/defaultName.extension
		public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
		{
			string path = Path.Combine(directory, defaultName + "." + extension);
			Engine.Record("file", title + ": " + path);
			return path;
		}

		// the newest file with the extension in the directory, or none
		public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
		{
			string newest = null;
			if (Directory.Exists(directory))
			{
				DateTime newestTime = DateTime.MinValue;
				foreach (string file in Directory.GetFiles(directory, "*." + extension))
				{
					DateTime time = File.GetLastWriteTimeUtc(file);
					if (newest == null || time > newestTime)
					{
						newest = file;
						newestTime = time;
					}
				}
			}
			if (newest == null)
			{
				Engine.Record("file", title + ": none");
				return new string[0];
			}
			Engine.Record("file", title + ": " + newest);
			return new string[] { newest };
		}
	}
}
