using Garvotor.Analytics.Data;

namespace Garvotor.Analytics.Taggers.Design
{
    public interface ITagEvent
    {
        void TagEvent(string eventKey, Properties data);
    }
}
