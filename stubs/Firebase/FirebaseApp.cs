// Stand-in for the Firebase Unity SDK's Firebase.FirebaseApp and DependencyStatus: the dependencies check answers Available (pre-2019 API; SDK stand-in, see README).
namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavilableMissing,
        UnavailablePermission,
        UnavailableUpdating,
        UnavailableUpdaterequired,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        private FirebaseApp() { }

        /// <summary>
        /// Always Available here; Firebase checks Google Play services on Android.
        /// </summary>
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }
    }
}
