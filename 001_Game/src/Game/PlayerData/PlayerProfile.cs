/*
 * Stores a player's name, age, gender and avatar, set either directly, from a JSON node, or by
 * copying from another profile. Only Update raises the Changed event. CopyDataFrom and ClearAll
 * change the fields without notifying listeners.
 */
using Game.Utils;

using SimpleJSON;

namespace Game.PlayerData
{
	public class PlayerProfile
	{
		int _age;
		UserGender _gender;
		string _name;
		UserAvatar _avatarId;

		public int Age { get { return _age; } }

		public UserGender Gender { get { return _gender; } }

		public string Name { get { return _name; } }

		public UserAvatar AvatarId { get { return _avatarId; } }

		public PlayerProfile(string name, int age, UserGender gender, UserAvatar avatarId)
		{
			_name = name;
			_age = age;
			_gender = gender;
			_avatarId = avatarId;
		}

		public PlayerProfile( JSONNode data )
		{
			// When the name entry is absent, all fields get their empty or NONE defaults, and no
			// other keys are read.
			if ( data["name"] == null )
			{
				_name = string.Empty;
				_age = 0;
				_gender = UserGender.NONE;
				_avatarId = UserAvatar.NONE;
			}
			else
			{
				_name = data["name"].Value;
				_age = data["age"].AsInt;
				// Any value other than "F", including a missing one, becomes MALE, so this branch
				// never yields NONE.
				_gender = ( data["gender"].Value == "F" ) ? UserGender.FEMALE : UserGender.MALE;
				// AVATAR_A is passed as the default to TryParseEnum for avatar text that does not
				// match an enum name.
				_avatarId = StringUtils.TryParseEnum<UserAvatar> (data ["avatar"].Value, UserAvatar.AVATAR_A);
			}
		}

		public delegate void ChangedEventHandler();
		public event ChangedEventHandler Changed;

		public void CopyDataFrom(PlayerProfile other)
		{
			_name = other.Name;
			_age = other.Age;
			_gender = other.Gender;
			_avatarId = other._avatarId;
		}

		public void Update(string name, UserGender gender, int age, UserAvatar avatarId)
		{
			_name = name;
			_gender = gender;
			_age = age;
			_avatarId = avatarId;

			if ( Changed != null )
				Changed();
		}

		public void ClearAll()
		{
			_name = string.Empty;
			_age = 0;
			_gender = UserGender.NONE;
			_avatarId = UserAvatar.NONE;
		}

		public bool IsSet()
		{
			// A profile counts as set by its name alone; age, gender and avatar are not checked.
			return !string.IsNullOrEmpty(_name);
		}

	}
}
