// A plain stand-in of the ad, social (Facebook), video-ad and billing plug-in for running the game's scripts on
// .NET; not the real plug-in. Ads show nothing and grant nothing, Facebook calls are logged, the store never
// confirms a purchase.
using System.Collections.Generic;
using UnityEngine;

namespace PrivadorPlugin
{
    public class PrivadorAds
    {
        static PrivadorAds instance;
        public static PrivadorAds GetInstance() => instance ??= new PrivadorAds();
        public int InterstitialRequests;
        public void ShowInterstitial() { InterstitialRequests++; Debug.Log("Interstitial ad requested (stand-in: none shown)"); }
    }

    public class PrivadorFb
    {
        static PrivadorFb instance;
        public static PrivadorFb GetInstance() => instance ??= new PrivadorFb();
        public bool m_isMax;
        public string LastShare;
        public int FriendRequests;
        public void FbShare(string link, string name, string desc)
        {
            LastShare = link + " | " + name + " | " + desc;
            Debug.Log("Facebook share (stand-in): " + LastShare);
        }
        public void FbFriendRequest() { FriendRequests++; Debug.Log("Facebook friend request (stand-in)"); }
    }

    public class PrivadorVideoAds : MonoBehaviour
    {
        public int VideoAdRequests;
        public void ShowIncentivisedVideoAd() { VideoAdRequests++; Debug.Log("Incentivised video ad requested (stand-in: none shown, nothing granted)"); }
    }

    public class PrivadorStore
    {
        static PrivadorStore instance;
        public static PrivadorStore GetInstance() => instance ??= new PrivadorStore();
        public string[] m_android_products = new string[0];
        public List<string> Purchases = new List<string>();
        public void purchase(string product) { Purchases.Add(product); Debug.Log("Purchase requested (stand-in: unpaid): " + product); }
    }
}
