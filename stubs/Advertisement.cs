// Stand-in for the Unity ad service: there is no ad network here, so an ad is always ready and
// showing one only logs it.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show()
        {
            Debug.Log("Ad shown");
        }
    }
}
