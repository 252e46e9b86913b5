/*
 * Saves the three audio volumes to prefs.ini as key=value lines and loads them back into
 * AudioManager. SaveSettings rewrites the whole file. LoadSettings applies recognised lines in
 * file order, so if a key appears twice, its last valid value wins.
 */
using System;
using System.IO;
using System.Globalization;
using UnityEngine;

public class GameSettings {
	public const string sfxVolumeKey = "sfxVolume";
	public const string bgmVolumeKey = "bgmVolume";
	public const string voiceVolumeKey = "voiceVolume";
	public const string fullVersionKey =  "fullVersion";
		
	public static string SettingsFilePath {
		get {
			return Paths.GameAppDataPath + "prefs.ini";
		}
	}
	
	public static void SaveSettings() {
	    StreamWriter sw = File.CreateText(SettingsFilePath);
		// Invariant culture always writes the decimal point as a dot, which matches the invariant
		// parse in LoadSettings on any locale.
		sw.WriteLine(sfxVolumeKey + "=" + AudioManager.SFXVolume.ToString(CultureInfo.InvariantCulture));
		sw.WriteLine(bgmVolumeKey + "=" + AudioManager.BGMVolume.ToString(CultureInfo.InvariantCulture));
		sw.WriteLine(voiceVolumeKey + "=" + AudioManager.VoiceVolume.ToString(CultureInfo.InvariantCulture));
		sw.Close();
	}
	
	public static void LoadSettings() 
	{
		// With no file, all three volumes default to 0.7. Nothing is written until the next
		// SaveSettings.
		if (!File.Exists(SettingsFilePath)) {
			Debug.LogWarning("Could not find prefs.ini, using default settings");
			AudioManager.SFXVolume = 0.7f;
			AudioManager.BGMVolume = 0.7f;
			AudioManager.VoiceVolume = 0.7f;
			return;
		}
		
		StreamReader sr = File.OpenText(SettingsFilePath);
		
		while (!sr.EndOfStream)
		{
			string line = sr.ReadLine();
			// A line must split into exactly two parts. A blank line, or a value holding a second
			// '=', is skipped with a warning. Unknown keys fall through the switch silently, and
			// an unparsable value leaves the current volume unchanged.
			string[] opt = line.Split('=');
			if (opt.Length != 2)
			{
				Debug.LogWarning("Invalid line in prefs.ini: " + line);
				continue;
			}
			switch(opt[0])
			{
				case sfxVolumeKey: {
					float sfxVol;
					if (float.TryParse(opt[1], NumberStyles.Any, CultureInfo.InvariantCulture, out sfxVol)) {
						AudioManager.SFXVolume = sfxVol;
					}
				} break;
				case bgmVolumeKey: {
					float bgmVol;
					if (float.TryParse(opt[1], NumberStyles.Any, CultureInfo.InvariantCulture, out bgmVol)) {
						AudioManager.BGMVolume = bgmVol;
					}
				} break;
				case voiceVolumeKey: {
					float voiceVol;
					if (float.TryParse(opt[1], NumberStyles.Any, CultureInfo.InvariantCulture, out voiceVol)) {
						AudioManager.VoiceVolume = voiceVol;
					}
				} break;
			}
		}
		sr.Close();
	}
}
