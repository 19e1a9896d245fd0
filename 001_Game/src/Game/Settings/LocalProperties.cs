/*
 * Holds one process-wide Properties instance and reads typed values from it. SetProperties stores
 * it and marks the class initialized. Each typed getter goes through GetString, and returns null
 * when no properties are set, the key is absent, or the text does not parse.
 */
using System;
using Game.Utils.Collections;

namespace Game.Settings
{
	public class LocalProperties
	{
		private static Properties properties = null;

		private static bool _initialized;
		public static bool Initialized
		{
			get { return _initialized; }
		}

		public static Properties GetProperties()
		{
			return properties;
		}
		
		public static void SetProperties(Properties properties)
		{
			LocalProperties.properties = properties;
			// Initialized becomes true even when null is passed, and the getters then return null
			// for every key.
			_initialized = true;
		}

		public static string GetString(string key)
		{
			if (properties != null)
			{
				return properties.GetProperty(key);
			}

			return null;
		}

		public static int? GetInt(string key)
		{
			int value;
			// TryParse returns false for a null string, so a missing key yields null instead of
			// throwing.
			if (Int32.TryParse(GetString(key), out value))
			{
				return value;
			}

			return null;
		}

		public static long? GetLong(string key)
		{
			long value;
			if (long.TryParse(GetString(key), out value))
			{
				return value;
			}

			return null;
		}

		public static bool? GetBool(string key)
		{
			bool value;
			if (Boolean.TryParse(GetString(key), out value))
			{
				return value;
			}

			return null;
		}

		public static float? GetFloat(string key)
		{
			float value;
			// float.TryParse without a format provider uses the current culture's decimal
			// separator.
			if (float.TryParse(GetString(key), out value))
			{
				return value;
			}

			return null;
		}

		public static T? GetEnum<T>(string key, bool ignoreCase = false) where T : struct, IConvertible
		{
			try
			{
				// Any exception from EnumUtils.Parse, including one caused by a missing key, is
				// turned into null.
				return EnumUtils.Parse<T>(GetString(key), ignoreCase);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
