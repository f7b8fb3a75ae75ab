// Stands in for SfLibUserData, the remote config service: a plain stand-in of that outside
// service. The config is a key=value file (one a line) named by the environment variable
// STUNT_CONFIG, or by path; no path or a missing file means every default.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SfLibUserData
{
	private static string _path;
	private static bool _pathGiven;
	private static Dictionary<string, string> _config;

	/// <summary>
	/// The config file: STUNT_CONFIG until set. Setting it drops what was read, so the next ask
	/// reads the new file.
	/// </summary>
	public static string path
	{
		get { return _pathGiven ? _path : System.Environment.GetEnvironmentVariable("STUNT_CONFIG"); }
		set
		{
			_path = value;
			_pathGiven = true;
			_config = null;
		}
	}

	public static string GetConfig(string key, string def)
	{
		string value;
		if(Config().TryGetValue(key, out value))
		{
			return value;
		}
		return def;
	}

	public static int GetConfigInt(string key, int def)
	{
		string value;
		int result;
		if(Config().TryGetValue(key, out value)
			&& int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out result))
		{
			return result;
		}
		return def;
	}

	private static Dictionary<string, string> Config()
	{
		if(_config == null)
		{
			_config = new Dictionary<string, string>();
			string file = path;
			if(!string.IsNullOrEmpty(file) && File.Exists(file))
			{
				foreach(string line in File.ReadAllLines(file))
				{
					int eq = line.IndexOf('=');
					if(eq > 0)
					{
						_config[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
					}
				}
				Debug.Log("SfLibUserData: read " + _config.Count + " values from " + file);
			}
		}
		return _config;
	}
}
