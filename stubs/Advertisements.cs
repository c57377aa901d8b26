// Stand-in for the Unity Ads service (UnityEngine.Advertisements): shows no ads, only logs and reports a configurable result.
using System;

namespace UnityEngine.Advertisements;

public enum ShowResult { Failed, Skipped, Finished }

public class ShowOptions
{
    public Action<ShowResult> resultCallback { get; set; }
}

public static class Advertisement
{
    public static ShowResult NextResult { get; set; } = ShowResult.Finished;

    public static bool IsReady() => true;

    public static void Show(ShowOptions options) => Show(null, options);
    public static void Show(string placementId, ShowOptions options)
    {
        EngineLog.Add("ads: shown");
        options?.resultCallback?.Invoke(NextResult);
    }
}
