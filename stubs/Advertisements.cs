// Stand-in for the ad service (namespace UnityEngine.Advertisements): showing an ad prints it and
// answers that it was watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("ad " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
