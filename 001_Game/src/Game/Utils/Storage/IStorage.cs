/*
 * Key-value storage contract with the same method set as Unity's PlayerPrefs: typed getters with
 * defaults for missing keys, setters, deletion and an explicit Save.
 */
namespace Game.Utils.Storage
{
    public interface IStorage
    {
        int GetInt(string key, int defaultValue = 0);
        void SetInt(string key, int value);
        float GetFloat(string key, float defaultValue = 0);
        void SetFloat(string key, float value);
        string GetString(string key, string defaultValue = "");
        void SetString(string key, string value);
        bool HasKey(string key);
        void DeleteKey(string key);
        void DeleteAll();
        void Save();
    }
}
