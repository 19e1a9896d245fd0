/*
 * Action object that hands dialog texts to the platform provider it was created with. It holds no
 * state besides that provider and adds no checks of its own.
 */
using Garvotor.AppRater.Configuration;
using Garvotor.AppRater.Domain.Providers;

namespace Garvotor.AppRater.Domain.Actions
{
    public class ShowAppRater
    {
        private readonly IAppRaterProvider _appRaterProvider;

        private ShowAppRater(IAppRaterProvider appRaterProvider)
        {
            _appRaterProvider = appRaterProvider;
        }

        public static ShowAppRater CreateWith(IAppRaterProvider appRaterProvider)
        {
            return new ShowAppRater(appRaterProvider);
        }

        public void With(AppRaterData appRaterData)
        {
            _appRaterProvider.ShowWith(appRaterData);
        }
    }
}
