// Stand-in for the Tapjoy plug-in (TapjoyPlugin and its events, TapjoyEvent). This is a stand-in:
// it connects, the offer wall prints one line, no points are ever earned (the balance is 0), and
// answers come on a later frame, as on a device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AsyncOperations
{
    /// <summary>
    /// Receives the answers to a TapjoyEvent that was sent.
    /// </summary>
    public interface ITapjoyEvent
    {
        void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);
        void SendEventFailed(TapjoyEvent tapjoyEvent, string error);
        void ContentIsReady(TapjoyEvent tapjoyEvent, int status);
        void ContentDidAppear(TapjoyEvent tapjoyEvent);
        void ContentDidDisappear(TapjoyEvent tapjoyEvent);
        void DidRequestAction(TapjoyEvent tapjoyEvent, TapjoyEventRequest request);
    }

    /// <summary>
    /// A named placement sent to Tapjoy; the answer goes to its callback on a later frame. No
    /// content is ever available here.
    /// </summary>
    public class TapjoyEvent
    {
        readonly string eventName;
        readonly ITapjoyEvent callback;
        bool preload;

        public TapjoyEvent(string eventName, ITapjoyEvent callback)
        {
            this.eventName = eventName;
            this.callback = callback;
        }

        public string GetName()
        {
            return eventName;
        }

        public void EnablePreload(bool shouldPreload)
        {
            preload = shouldPreload;
        }

        public void Send()
        {
            Engine.RunNextFrame(() => callback.SendEventSucceeded(this, false));
        }
    }

    /// <summary>
    /// An action that content asked the game for; the game reports it done.
    /// </summary>
    public class TapjoyEventRequest
    {
        public void EventRequestCompleted()
        {
            // Nothing waits on the completion here.
        }
    }
}

public enum TapjoyViewType
{
    OFFERWALL
}

/// <summary>
/// The Tapjoy calls and events the game uses.
/// </summary>
public static class TapjoyPlugin
{
    // Points earned and not yet spent. Nothing earns points here, so it stays 0 unless spent from.
    static int balance;

    public static event Action connectCallSucceeded;
    public static event Action connectCallFailed;
    public static event Action<int> getTapPointsSucceeded;
    public static event Action getTapPointsFailed;
    public static event Action<int> spendTapPointsSucceeded;
    public static event Action spendTapPointsFailed;
    public static event Action awardTapPointsSucceeded;
    public static event Action awardTapPointsFailed;
    public static event Action<int> tapPointsEarned;
    public static event Action getFullScreenAdSucceeded;
    public static event Action getFullScreenAdFailed;
    public static event Action videoAdStarted;
    public static event Action videoAdFailed;
    public static event Action videoAdCompleted;
    public static event Action<TapjoyViewType> viewOpened;
    public static event Action<TapjoyViewType> viewClosed;
    public static event Action showOffersFailed;

    public static void RequestTapjoyConnect(string appID, string secretKey, Dictionary<string, object> flags)
    {
        Engine.RunNextFrame(() => connectCallSucceeded?.Invoke());
    }

    public static void ShowOffers()
    {
        Engine.Print("Tapjoy: offer wall shown");
        Engine.RunNextFrame(() =>
        {
            viewOpened?.Invoke(TapjoyViewType.OFFERWALL);
            Engine.RunNextFrame(() => viewClosed?.Invoke(TapjoyViewType.OFFERWALL));
        });
    }

    public static void GetTapPoints()
    {
        int points = balance;
        Engine.RunNextFrame(() => getTapPointsSucceeded?.Invoke(points));
    }

    public static void SpendTapPoints(int points)
    {
        if (points < 0 || points > balance)
        {
            Engine.RunNextFrame(() => spendTapPointsFailed?.Invoke());
            return;
        }
        balance -= points;
        int left = balance;
        Engine.RunNextFrame(() => spendTapPointsSucceeded?.Invoke(left));
    }

    public static void AppPause()
    {
        // The session clock would stop here; nothing is shown.
    }

    public static void AppResume()
    {
        // The session clock would start again here; nothing is shown.
    }

    public static void ShowDefaultEarnedCurrencyAlert()
    {
        Engine.Print("Tapjoy: earned currency alert shown");
    }

    public static void ShowFullScreenAd()
    {
        // No full-screen ad is ever available.
        Engine.RunNextFrame(() => getFullScreenAdFailed?.Invoke());
    }
}
