/*
 * Loads a text asset of task definitions, parses it with TaskReader and registers the results with
 * TaskConfiguredManager; a missing asset is logged and parsing stops.
 */
using System.Collections;
using Garvotor.Tasks.Parse;
using Garvotor.Utils.Assets;
using UnityEngine;

namespace Garvotor.Tasks.Settings
{
    public class TaskSettingsParser : ISettingsParser
    {
        private readonly string path;

        public TaskSettingsParser(string path)
        {
            this.path = path;
        }

        public IEnumerator Parse()
        {
            // The path excludes the extension, and ".txt" is appended here.
            var asset = AssetsManager.Load<TextAsset>(path + ".txt");
            if (asset == null)
            {
                Debug.LogErrorFormat("Task settings '{0}' not found", path);
                yield break;
            }

            var reader = new TaskReader(asset.text, path);
            TaskConfiguredManager.Instance.AddTasks(reader.Parse());
            yield return null;
        }
    }
}
