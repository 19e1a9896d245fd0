/*
 * Contract for taggers that can record a purchase revenue event.
 */
using Garvotor.Analytics.Data;

namespace Garvotor.Analytics.Taggers.Design
{
    public interface IRevenueEvent
    {
        void TagRevenue(RevenueProperties revenueProperties);
    }
}
