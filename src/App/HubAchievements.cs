/*
 * Advances hub achievements: each pack item opened and each daily reward collected adds one to its
 * achievement, if that achievement is assigned. Listeners are added in Start after injection and
 * removed in OnDestroy.
 */
using UnityEngine;
using LorvaTor.Achievements;
using LorvaTor.Injection;
using DG.Tweening;

namespace App
{
    public class HubAchievements : MonoBehaviour 
    {
        public Achievement openXPacks;
        public Achievement getXDailyRewards;
        [Inject(false)]
        private PackManager packManager;
        [Inject(false)]
        private DailyRewardManager dailyRewardManager;

        private void Start()
        {
            Injector.Inject(this);
            packManager.onOpenPackItem.AddListener(OnOpenPack);
            dailyRewardManager.onGetReward.AddListener(OnGetDailyReward);
        }

        /// <summary>
        /// Uses the managers injected in Start.
        /// </summary>
        private void OnDestroy()
        {
            packManager.onOpenPackItem.RemoveListener(OnOpenPack);
            dailyRewardManager.onGetReward.RemoveListener(OnGetDailyReward);
        }

        private void OnOpenPack(PackItem packItem)
        {
            if (openXPacks != null)
            {
                openXPacks.Increment(1);
            }
        }

        private void OnGetDailyReward()
        {
            if (getXDailyRewards != null)
            {
                getXDailyRewards.Increment();
            }
        }
    }
}
