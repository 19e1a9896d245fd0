/*
 * Stores and reads a build version string. Save writes it to Assets/Resources/VersionName.txt,
 * creating the folder if needed. The constructor loads the text asset named VersionName through
 * Resources and falls back to "no version" when none is found.
 */
using UnityEngine;

namespace Garvotor.CI
{
    public class VersionName
    {
        private const string name = "VersionName";
        private const string ext = ".txt";
        private const string path = "Assets/Resources/";
        public VersionName()
        {
            var vName = Resources.Load<TextAsset>(name);
            versionName = vName == null ? "no version" : vName.text;
        }

        public static string Path {
            // Uses the platform's separator, so on Windows the folder becomes Assets\Resources\.
            get { return path.Replace('/', System.IO.Path.DirectorySeparatorChar); }
        }

        private string versionName = "NoVersion";
        public string Get
        {
            get { return versionName; }
        }

        public static void Save(string vname)
        {
            var fullPath = Path + name + ext;    
            
            if (!System.IO.Directory.Exists(Path))
            {
                System.IO.Directory.CreateDirectory(Path);
            }
            System.IO.File.WriteAllText(fullPath, vname);
        }
    }
}
