// Stands in for the admob ad plug-in. Ads are not rebuilt: this plain stand-in lets the game run,
// and writes what it would show as one line.
using System;

namespace admob
{
    public enum AdSize { SmartBanner }

    public enum AdPosition { TOP_CENTER }

    public class Admob
    {
        static readonly Admob s_instance = new Admob();
        private bool m_interstitialReady;

        public static Admob Instance() { return s_instance; }

        public void initAdmob(string bannerId, string interstitialId)
        {
        }

        public void showBannerRelative(AdSize size, AdPosition position, int marginY)
        {
            Console.WriteLine("[ad] banner " + size + " at " + position);
        }

        /// <summary>Ready only after loadInterstitial, until it is shown.</summary>
        public bool isInterstitialReady() { return m_interstitialReady; }

        public void loadInterstitial() { m_interstitialReady = true; }

        public void showInterstitial()
        {
            if (!m_interstitialReady)
                return;
            m_interstitialReady = false;
            Console.WriteLine("[ad] interstitial");
        }
    }
}
