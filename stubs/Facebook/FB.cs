// Stand-in for the Facebook SDK (Facebook.Unity): Init succeeds at once, nobody is logged in, no network.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => false;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }
    }
}
