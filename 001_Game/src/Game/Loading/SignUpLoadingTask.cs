/*
 * Loading step that signs the player in as a coroutine. It first applies any user id and token
 * saved in local properties, then tries a social login bounded by a timeout. If the social login
 * succeeds, it links the social account to a player who is already signed up, or else signs up
 * with the social credentials. It falls back to a guest signup when that social signup fails or
 * when the social login itself fails. Each server command is wrapped in an AsyncResult that the
 * coroutine yields on, and the success, error or validation callbacks fill it in.
 */
using System;
using System.Collections;
using Game.Api;
using Game.Api.Accounts;
using Game.Facades;
using Game.Settings;
using Game.Social;
using Game.Utils;
using UnityEngine;

namespace Game.Loading
{
    public class SignUpLoadingTask : LoadingTask
    {
        public SignUpLoadingTask(float weight = 1f) : base(weight)
        {
        }

        protected override IEnumerator Update()
        {
            // Runs before the social login, so any player state restored here is already in place
            // when IsSignedUp is checked below.
            setFixedUserIdAndToken();
            var timeout = TimeSpan.FromSeconds(GameSettings.SocialLoginTimeOut);
            var socialLogin = SocialLogin(timeout);
            // Success and Failed are read only after the coroutine resumes from this yield.
            yield return socialLogin;


            if (socialLogin.Success)
            {
                var socialCredetails = socialLogin.Data;
                var playerFacade = AbstractFacade<PlayerFacade>.Instance;

                if (playerFacade.IsSignedUp())
                {
                    // The link result is yielded but never inspected, so a failed link does not
                    // lead to the guest fallback.
                    yield return LinkSocial(socialCredetails);
                }
                else
                {
                    var signUpSocial = SignUpSocial(socialCredetails);
                    yield return signUpSocial;

                    if (signUpSocial.Failed)
                    {
                        Debug.LogWarning("Social signup failed with error: " + signUpSocial.ErrorCode + " - " +
                                         signUpSocial.ErrorMessage);
                        // Guest signup is the fallback for a failed social signup; its own result
                        // is not checked.
                        yield return SignUpGuest();
                    }
                }
            }
            else
            {
                Debug.LogWarning("Social login failed with error: " + socialLogin.ErrorCode + " - " +
                                 socialLogin.ErrorMessage);
                yield return SignUpGuest();
            }
        }


        /// <summary>
        /// Signs the player up with the id and token stored under PLAYER_USERID and
        /// PLAYER_USERTOKEN, tagged with the PLAY_GAMES social network; does nothing if either
        /// value is null or empty.
        /// </summary>
        static void setFixedUserIdAndToken()
        {
            var userToken = LocalProperties.GetString("PLAYER_USERTOKEN");
            var userId = LocalProperties.GetString("PLAYER_USERID");
            if (!(string.IsNullOrEmpty(userToken) || string.IsNullOrEmpty(userId)))
            {
                AbstractFacade<PlayerFacade>.Instance.SignUp(userId,userToken,SocialNetwork.GetById("PLAY_GAMES"));
            }
        }

        /// <summary>
        /// Wraps the social facade's login in TimeAsyncResultWrapper with a timeout of
        /// GameSettings.SocialLoginTimeOut seconds.
        /// </summary>
        private AsyncResult<SocialCredentials> SocialLogin(TimeSpan timeout)
        {
            var socialLogin = AbstractFacade<SocialFacade>.Instance.Login();
            return new TimeAsyncResultWrapper<SocialCredentials>(socialLogin, timeout);
        }

        /// <summary>
        /// Link, social signup and guest signup share one pattern: a new AsyncResult is returned at
        /// once and the command manager's callbacks fill it later. A failed validation or an error
        /// code sets the error, and credentials fill the data.
        /// </summary>
        private AsyncResult<Credentials> LinkSocial(SocialCredentials socialCredentials)
        {
            var result = new AsyncResult<Credentials>();
            GameInstances.commandsManager.LinkSocial(socialCredentials,
                validation => OnValidation(validation, result),
                credentials => result.FillData(credentials),
                (code, message) => result.SetError(code, message));
            return result;
        }

        private AsyncResult<Credentials> SignUpSocial(SocialCredentials socialCredentials)
        {
            var result = new AsyncResult<Credentials>();
            GameInstances.commandsManager.SignUpSocial(socialCredentials,
                validation => OnValidation(validation, result),
                credentials => result.FillData(credentials),
                (code, message) => result.SetError(code, message));
            return result;
        }
        
        private AsyncResult<Credentials> SignUpGuest()
        {
            var result = new AsyncResult<Credentials>();
            GameInstances.commandsManager.SignUpGuest(
                validation => OnValidation(validation, result),
                credentials => result.FillData(credentials),
                (code, message) => result.SetError(code, message));
            return result;
        }

        /// <summary>
        /// Only a failed validation touches the result; a passing one leaves it pending for the
        /// success or error callback.
        /// </summary>
        private void OnValidation(Validation validation, AsyncResult<Credentials> result)
        {
            if (!validation.Success)
            {
                result.SetError("validation", "Validation failed with cause: " + validation.Cause);                
            }
        }
    }
}
