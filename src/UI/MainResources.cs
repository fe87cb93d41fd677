/*
 * Keeps the soft and hard currency counters in step with the wallet. On start it injects the
 * wallet, subscribes to its change and decline events, and copies the balances if they are already
 * loaded. A wallet change animates the matching counter, and a declined spend flashes an error on
 * it. Animate sends a flying reward effect toward a counter's icon and keeps the counter locked
 * until the first item lands. The counter then counts up and finally resyncs to the wallet's
 * balance.
 */
using App;
using LorvaTor;
using UnityEngine;
using DG.Tweening;
using static App.Store;
using LorvaTor.Injection;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UI
{
    public class MainResources : MonoBehaviour
    {
        public ResourceCounter soft;
        public ResourceCounter hard;
        public ResourceEffect resourceFxPrefab;

        [Inject(injectOnStart = false)]
        private Wallet wallet;

        private void Start()
        {
            // The wallet is injected explicitly here, so it is set before the listeners below are
            // added.
            Injector.Inject(this);
            wallet.onCurrencyChange.AddListener(OnWalletChange);
            wallet.onDeclined.AddListener(OnWalletDeclined);
            
            // If the wallet has not loaded yet, the counters keep their current values until a
            // change event arrives.
            if(wallet.isLoaded)
            {
                soft.value = wallet.soft;
                hard.value = wallet.hard;
            }
        }

        private void OnDestroy()
        {
            if (wallet == null) return;
            wallet.onCurrencyChange.RemoveListener(OnWalletChange);
            wallet.onDeclined.RemoveListener(OnWalletDeclined);
        }

        public void LockAll(bool locked = true)
        {
            hard.Lock(locked);
            soft.Lock(locked);
        }

        /// <summary>
        /// Returns false when the resource maps to no counter; otherwise returns the counter's lock
        /// state after the call.
        /// </summary>
        public bool Lock(Resource resource, bool locked = true)
        {
            var counter = GetCounter(resource);
            if(counter == null)
                return false;
            
            counter.Lock(locked);
            return counter.IsLocked();
        }

        public ResourceCounter GetCounter(Resource resource)
        {
            return GetCounter(GetCurrency(resource));
        }

        /// <summary>
        /// Any currency other than soft or hard gives null, which Lock and Animate treat as having
        /// no counter.
        /// </summary>
        public ResourceCounter GetCounter(Currency resource)
        {
            switch (resource)
            {
                case Currency.soft:
                    return soft;
                
                case Currency.hard:
                    return hard;

            }

            return null;
        }

        public ResourceEffect Animate(Resource resource, int amount, int to, Transform from, Transform container = null)
        {
            var counter = GetCounter(resource);
            if( counter == null) return null;
            counter.Lock();

            if (container == null) container = counter.transform;
            
            var fx = ResourceEffect.Spawn(resource, amount, from, counter.icon.transform, resourceFxPrefab, container, false);

            // The count-up lasts from the first landing to the end of the effect, clamped to 0.2–4
            // s. For example, totalTime 2.5 and firstLandTime 0.7 give 1.8 s, while 0.8 and 0.7
            // give 0.1, which becomes 0.2.
            float time = Mathf.Clamp(fx.totalTime - fx.firstLandTime, 0.2f, 4f);

            fx.onFirstLanded.AddListener((item) =>
            {
                // The counter is unlocked around AnimateTo and locked again right after it, so it
                // stays locked during the count-up. The completion handler unlocks it and sets the
                // value to the wallet's current balance.
                counter.Lock(false);
                counter.AnimateTo(to, time).OnComplete(() =>
                {
                    counter.Lock(false);
                    counter.value = wallet.Get(resource);
                });
                counter.Lock();

                // A short count-up (under 1.2 s) gets a single bloop on the icon; a longer one
                // shakes the icon for the whole duration.
                if (time < 1.2)
                {
                    Animations.feedback.Bloop(counter.icon.transform);
                }
                else
                {
                    counter.icon.rectTransform.DOShakePosition(time, 5,20).SetEase(Ease.OutSine);    
                }
            });

            return fx;
        }

        protected void OnWalletChange(Currency currency, float amount, float change, float before)
        {
            
            // Gains animate over 0.6 s; losses and zero changes take 0.5 s.
            float time = .5f;
            
            if (change > 0)
            {
                time = 0.6f;
            }
            
            var counter = GetCounter(currency);
            if (counter == null) return;
            counter.AnimateTo(amount, time);
        }

        /// <summary>
        /// Only soft and hard flash an error; any other currency is ignored.
        /// </summary>
        protected void OnWalletDeclined(Currency currency, float amount)
        {
            switch (currency)
            {
                case Currency.hard:
                    Animations.feedback.Error(hard.transform);
                    break;
                
                case Currency.soft:
                    Animations.feedback.Error(soft.transform);
                    break;
            }
        }
        
    }

}
