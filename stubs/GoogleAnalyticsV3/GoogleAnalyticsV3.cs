// Stand-in for the Google Analytics plugin (GoogleAnalyticsV3): a session start and stop are
// printed instead of sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    bool inSession;

    public void StartSession()
    {
        inSession = true;
        Debug.Log("Analytics: session started");
    }

    public void StopSession()
    {
        if (!inSession)
            return;
        inSession = false;
        Debug.Log("Analytics: session stopped");
    }
}
