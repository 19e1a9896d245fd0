/*
 * Holds four optional criteria about the current user for UserUnlockChecker: user id, first login,
 * legacy status and a creation-date cutoff. Null means the checker skips that criterion.
 */
using System;
using Garvotor.Locks.Definitions;

namespace Game.Locks.Definitions
{
    public class UserUnlockDefinition : IUnlockDefinition
    {
        public UserUnlockDefinition(string userId, bool? firstLogin, bool? isLegacy, DateTime? creationDateBefore)
        {
            UserId = userId;
            FirstLogin = firstLogin;
            IsLegacy = isLegacy;
            CreationDateBefore = creationDateBefore;
        }

        public string Name
        {
            get
            {
                return "user";
            }
        }

        public string UserId
        {
            get;
            protected set;
        }

        public bool? FirstLogin
        {
            get;
            protected set;
        }

        public bool? IsLegacy
        {
            get;
            protected set;
        }

        /// <summary>
        /// The account creation date must be on or before this value.
        /// </summary>
        public DateTime? CreationDateBefore
        {
            get;
            protected set;
        }

        /// <summary>
        /// A missing date prints as "-". A present one uses ToShortDateString, so its format
        /// follows the current culture.
        /// </summary>
        public string ParamsStr
        {
            get
            {
                return string.Format("UserId {0} - FirstLogin {1} - IsLegacy {2} - CreationDateBefore {3}", 
                    UserId, FirstLogin, IsLegacy, CreationDateBefore.HasValue ? CreationDateBefore.Value.ToShortDateString() : "-");
            }
        }
    }
}
