/*
 * Contract for querying device and environment details as strings: locale, language, region,
 * platform, OS version, model, connection and carrier.
 */
namespace Garvotor.Platform.DeviceInfo.Core
{
    public interface IDeviceInformation
    {
        string GetLocale();
        string GetLanguage();
        string GetRegionModifier();
        string GetPlatform();
        string GetOsVersion();
        string GetDeviceModel();
        string GetConnectionType();
        string GetCarrier();
    }
}
