/*
 * App rating prompt: configured with an app id and an attempt count, then shown with data.
 */
using Garvotor.AppRater.Configuration;

namespace Garvotor.AppRater.Domain.Providers
{
    public interface IAppRaterProvider
    {
        void Configure(string appId, int attemptsToShow);
        void ShowWith(AppRaterData data);
    }
}
