/*
 * Finds the game's install folder and language by reading the game's key under the local machine
 * registry hive. Each member opens that key read-only on every call and throws when the key is
 * absent. FileExist builds on Dir to test for a path under the install folder.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace StalkerLib {
    public class GameInfo {
        const string RegKey = "SOFTWARE\\GSC Game World\\STALKER-SHOC";
		 
		public static void Check(){
			using(RegistryKey AppData = Registry.LocalMachine.OpenSubKey(RegKey, false)) {
                if(AppData == null)
                    throw new Exception("S.T.A.L.K.E.R не установлен");
            }
		}

        public static String Dir {
            get {
                // Each access reopens the key, so a changed registry value is picked up without
                // caching.
                using(RegistryKey AppData = Registry.LocalMachine.OpenSubKey(RegKey, false)) {
                    if(AppData == null)
                        throw new Exception("S.T.A.L.K.E.R не установлен");

                    // A trailing backslash is appended when missing, e.g. "C:\Games\X" becomes
                    // "C:\Games\X\", so callers can join a relative name straight on.
                    String Dir = Convert.ToString(AppData.GetValue("InstallPath"));
                    if(!Dir.EndsWith("\\"))
                        Dir += "\\";

                    return Dir;
                }
            }
        }

        public static String Language {
            get {
                using(RegistryKey AppData = Registry.LocalMachine.OpenSubKey(RegKey, false)) {
                    if(AppData == null)
                        throw new Exception("S.T.A.L.K.E.R не установлен");

                    String Lang = Convert.ToString(AppData.GetValue("InstallLang"));
                    return Lang;
                }
            }
        }

        public static Boolean FileExist(string filename) {
			// The filename is taken as relative to the install folder, e.g. "bin\a.dll" gives
			// "<Dir>bin\a.dll"; this throws when the game key is missing rather than returning
			// false.
			string path = Dir + filename;
			return File.Exists(path);
        }
    }
}
