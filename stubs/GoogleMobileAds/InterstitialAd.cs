// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): an interstitial that loads at
// once and, when shown, prints a line instead of showing an ad.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = request != null;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // An interstitial shows once; a new one must be loaded for the next show.
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("Ads: interstitial " + adUnitId + " shown");
        }
    }
}
