// Stand-in for the Tapjoy ad plug-in (TapjoyUnity), an ad service not reached from this machine. As the SDK
// does when the app starts, it connects on its own once someone listens for the connection (or on Connect).
// A placement's content is there 0.5 s (unscaled) after RequestContent; ShowContent shows it, reports the
// video started, and 2 s later the video complete, then the content dismissed. The currency is a balance
// kept in memory. The connection, placements' requests and shows, user id, actions and purchases are logged.
// A test may make the ad server answer the requests with an error or with no ad (TJPlacement.requestError,
// noContent). Runtime.Reset forgets it all.
using System;
using StandInPlugins;
using UnityEngine;
using UnityEngine.StandIn;

namespace TapjoyUnity
{
    public class TJActionRequest { }

    public static class Tapjoy
    {
        const float ConnectDelay = 0.1f;
        const string CurrencyName = "currency";
        static bool armed;
        static int balance;
        static Action connectSuccess;

        static Tapjoy() => Runtime.onReset += () =>
        {
            armed = IsConnected = false;
            balance = 0;
            connectSuccess = null;
            OnConnectFailure = OnVideoStart = OnVideoComplete = null;
            OnVideoError = OnAwardCurrencyResponseFailure = OnSpendCurrencyResponseFailure = OnGetCurrencyBalanceResponseFailure = null;
            OnAwardCurrencyResponse = OnSpendCurrencyResponse = OnGetCurrencyBalanceResponse = OnEarnedCurrency = null;
            TJPlacement.Forget();
        };

        public static event Action OnConnectSuccess
        {
            add
            {
                connectSuccess += value;
                if (!armed) Connect();
            }
            remove => connectSuccess -= value;
        }

        public static event Action OnConnectFailure, OnVideoStart, OnVideoComplete;
        public static event Action<string> OnVideoError, OnAwardCurrencyResponseFailure, OnSpendCurrencyResponseFailure,
                                           OnGetCurrencyBalanceResponseFailure;
        public static event Action<string, int> OnAwardCurrencyResponse, OnSpendCurrencyResponse,
                                                OnGetCurrencyBalanceResponse, OnEarnedCurrency;

        public static bool IsConnected { get; private set; }

        public static void Connect()
        {
            armed = true;
            Later.Run(ConnectDelay, () =>
            {
                if (IsConnected) return;
                IsConnected = true;
                Debug.Log("Tapjoy: connected");
                connectSuccess?.Invoke();
            });
        }

        public static void SetUserID(string userId) => Debug.Log("Tapjoy: user " + userId);

        public static void ActionComplete(string actionId) => Debug.Log("Tapjoy: action complete " + actionId);

        public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId) =>
            Debug.Log("Tapjoy: purchase " + productId + " " + price + " " + currencyCode);

        public static void ShowDefaultEarnedCurrencyAlert() => Debug.Log("Tapjoy: currency earned");

        public static void GetCurrencyBalance() => Later.Run(0, () => OnGetCurrencyBalanceResponse?.Invoke(CurrencyName, balance));

        public static void AwardCurrency(int amount) => Later.Run(0, () =>
        {
            balance += amount;
            OnAwardCurrencyResponse?.Invoke(CurrencyName, balance);
        });

        public static void SpendCurrency(int amount) => Later.Run(0, () =>
        {
            if (amount > balance)
            {
                OnSpendCurrencyResponseFailure?.Invoke("Balance too low");
                return;
            }
            balance -= amount;
            OnSpendCurrencyResponse?.Invoke(CurrencyName, balance);
        });

        internal static void VideoStarted() => OnVideoStart?.Invoke();

        internal static void VideoCompleted() => OnVideoComplete?.Invoke();
    }

    public class TJPlacement
    {
        const float RequestDelay = 0.5f, VideoLength = 2f;
        readonly string name;
        bool available, showing;

        TJPlacement(string name) => this.name = name;

        /// <summary>Set by a test: the error the server answers the next requests with, or no ad to show.</summary>
        public static string requestError;
        public static bool noContent;

        public static event Action<TJPlacement> OnRequestSuccess, OnContentReady, OnContentShow, OnContentDismiss;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
        public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

        internal static void Forget()
        {
            OnRequestSuccess = OnContentReady = OnContentShow = OnContentDismiss = null;
            OnRequestFailure = null;
            OnPurchaseRequest = null;
            OnRewardRequest = null;
            requestError = null;
            noContent = false;
        }

        public static TJPlacement CreatePlacement(string placementName) => new TJPlacement(placementName);

        public string GetName() => name;

        public bool IsContentAvailable() => available;

        public bool IsContentReady() => available;

        public void RequestContent()
        {
            Debug.Log("Tapjoy: placement " + name + " requested");
            Later.Run(RequestDelay, () =>
            {
                if (requestError != null)
                {
                    OnRequestFailure?.Invoke(this, requestError);
                    return;
                }
                available = !noContent;
                OnRequestSuccess?.Invoke(this);
                if (available) OnContentReady?.Invoke(this);
            });
        }

        public void ShowContent()
        {
            if (!available || showing) return;
            available = false;
            showing = true;
            Debug.Log("Tapjoy: placement " + name + " shown");
            Later.Run(0, () =>
            {
                OnContentShow?.Invoke(this);
                Tapjoy.VideoStarted();
            });
            Later.Run(VideoLength, () =>
            {
                showing = false;
                Tapjoy.VideoCompleted();
                OnContentDismiss?.Invoke(this);
            });
        }
    }
}
