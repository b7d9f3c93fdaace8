/*
 * Returns the cache folder path under Application.persistentDataPath, creating the folder the
 * first time it is needed. Also checks whether a named file exists in that folder.
 */
using UnityEngine;
using System.IO;

namespace devpotLib
{
	public static class UtilCommon
	{
		// 이미지 캐시 폴더 (끝에 '/' 포함)
		public static string GetCacheFilePath()
		{
			string path = Application.persistentDataPath + "/cache/";
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			return path;
		}

		public static bool hasCacheFile(string fileName)
		{
			return File.Exists(GetCacheFilePath() + fileName);
		}
	}
}
