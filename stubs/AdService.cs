// Stand-in for the ad network's SDK that TTADManager talks to: ads that are always ready and,
// shown, "play" for 1 s of game time and then report that they were watched to the end; analytics
// events print a line. No ad is fetched or shown.
using System;
using UnityEngine;

namespace AdService
{
    /// <summary>
    /// A rewarded video or an interstitial.
    /// </summary>
    public class Ad
    {
        public event Action<bool> OnClose;//看完为 true
        public event Action<string> OnError;

        public bool IsReady()
        {
            return true;
        }

        public void Show()
        {
            AdPlayback playback = new GameObject("ad").AddComponent<AdPlayback>();
            playback.ad = this;
            playback.end = Time.time + 1;
        }

        internal void Close()
        {
            if (OnClose != null) OnClose(true);
        }
    }

    internal class AdPlayback : MonoBehaviour
    {
        internal Ad ad;
        internal float end;

        private void Update()
        {
            if (Time.time < end) return;
            Destroy(gameObject);
            ad.Close();
        }
    }

    public static class Analytics
    {
        public static void ReportEvent(string name, params object[] values)
        {
            Console.WriteLine(name + " " + string.Join(" ", values));
        }
    }
}
