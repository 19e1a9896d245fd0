namespace Garvotor.UI
{
	public enum UIPopupResult
	{
		OK,
		CANCEL,
		ANDROID_BACK_KEY,
		DESTROYED
	}
}
