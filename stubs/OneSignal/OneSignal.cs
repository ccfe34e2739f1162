// Stand-in for the OneSignal Unity SDK (2.x): StartInit(...).EndInit() is logged; no push service is reached.
using UnityEngine;

public static class OneSignal
{
    public class UnityBuilder
    {
        internal string appID;
        public void EndInit() => Engine.Write("[onesignal] init " + appID);
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null) => new UnityBuilder { appID = appID };
}
