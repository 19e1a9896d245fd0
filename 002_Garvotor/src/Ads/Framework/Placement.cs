/*
 * Immutable description of one ad slot: its id, format, ad unit id and mediator id. Banner
 * position and size default to Bottom and Banner when omitted. AdsService finds placements by Id
 * and chooses a handler by Format.
 */
using Garvotor.Ads.Providers;

namespace Garvotor.Ads.Framework
{
	public class Placement
	{
		public Placement(string id, Format format, string adUnitId, string mediatorId, BannerPosition bannerPosition = BannerPosition.Bottom, BannerSize bannerSize= BannerSize.Banner)
		{
			Id = id;
			Format = format;
			AdUnitId = adUnitId;
            MediatorId = mediatorId;
			BannerPosition = bannerPosition;
			BannerSize = bannerSize;
		}

		public string Id { get; private set; }

		public Format Format { get; private set; }

		public string AdUnitId { get; private set; }

        public string MediatorId { get; private set; }

		public BannerPosition BannerPosition { get; private set; }

		public BannerSize BannerSize { get; private set; }
	}
}
