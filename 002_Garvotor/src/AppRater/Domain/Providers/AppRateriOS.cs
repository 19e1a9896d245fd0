/*
 * iOS provider whose Configure and ShowWith have empty bodies, so calls through AppRater do
 * nothing here.
 */
using Garvotor.AppRater.Configuration;
using JetBrains.Annotations;
using UnityEngine;

namespace Garvotor.AppRater.Domain.Providers
{
    public class AppRateriOS : IAppRaterProvider
    {
        [UsedImplicitly]
        public AppRateriOS()
        {
        }

        public void Configure(string appId, int attemptsToShow)
        {
        }

        public void ShowWith(AppRaterData data)
        {
            
        }
    }
}
