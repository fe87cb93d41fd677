/*
 * Sends gameplay, economy, pack, ad, achievement and sign-in events to both Unity Analytics and
 * Flurry. Start injects the achievement manager and social service, subscribes to achievement
 * step, reward and sign-in events, and caches the Flurry instance. Other game code calls the
 * public methods directly. Each one builds a parameter dictionary and routes it through
 * TrackEvent, which forwards it to both services. Hub-section timings go to Flurry alone, as a
 * timed event opened by StartTimedEvent and closed by StopTimedEvent. Start must have run before
 * any tracking call, because the flurry field is only set there. Scriptable-object identifiers
 * come from GetId, which maps null to "null".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;
using LorvaTor.Achievements;
using LorvaTor.Injection;
using KHD;

namespace App
{
    public class GameAnalytics : MonoBehaviour
    {
        /// <summary>
        /// Injected in Start. Its GameObject must also carry a GameRewards component, whose reward
        /// events are subscribed to as well.
        /// </summary>
        [Inject(false)]
        AchievementManager achievements;
        [Inject(false)]
        GameSocial social;
        /// <summary>
        /// Cached Flurry singleton; null until Start runs.
        /// </summary>
        FlurryAnalytics flurry;

        private void Start()
        {
            Injector.Inject(this);

            achievements.onAchievementStep.AddListener(OnAchievementStep);
            
            // GameRewards is looked up on the AchievementManager's own GameObject, matching where
            // Main binds it.
            GameRewards gameRewards = achievements.GetComponent<GameRewards>();
            gameRewards.onAchievementReward.AddListener(OnAchievementReward);
            // Both reward events use the same method name; each event gets the overload that
            // matches its parameter list.
            gameRewards.onStepReward.AddListener(OnAchievementReward);

            social.onSignInResult.AddListener(OnSocialSignIn);

            flurry = FlurryAnalytics.Instance;
        }

        /// <summary>
        /// Every analytics call ends here, so one dictionary is reported to both services under the
        /// same event name.
        /// </summary>
        public void TrackEvent(string eventName, Dictionary<string, object> parameters) 
        {
            // Unity Analytics receives the values with their original types.
            Analytics.CustomEvent(eventName, parameters);

            // Flurry accepts only string values, so each value is passed through ToString and null
            // becomes the literal "null". For example, {"difficulty", 2} becomes "2" and a bool
            // true becomes "True".
            Dictionary<string, string> temp = new Dictionary<string, string>();
            foreach(string key in parameters.Keys) {
                object value = parameters[key];
                temp.Add(key, value == null ? "null" : value.ToString());
            }

            flurry.LogEventWithParameters(eventName, temp);
        }

        public void StartTimedEvent(string eventName) 
        {
            // The true flag opens a timed event, which StopTimedEvent closes by passing the same
            // name.
            flurry.LogEvent(eventName, true);
        }

        public void StopTimedEvent(string eventName) 
        {
            flurry.EndTimedEvent(eventName);
        }
        
        /// <summary>
        /// Returns the asset's name as its identifier. Unity's == also treats a destroyed object as
        /// null.
        /// </summary>
        private string GetId(ScriptableObject o)
        {
            return o == null ? "null" : o.name;
        }

#region Analytics Events
        /// <summary>
        /// Only a successful sign-in sets the user id, and the platform's local user id goes to
        /// both services.
        /// </summary>
        private void OnSocialSignIn(bool success)
        {
            if (!success)
            {
                return;
            }

            Analytics.SetUserId(Social.localUser.id);
            flurry.SetUserId(Social.localUser.id);
        }

        void OnAchievementStep(AchievementSteps achievement, AchievementSteps.Step step)
        {
            const string eventName = "AchievementStepCompleted";
            var parameters = new Dictionary<string, object>
            {
                {"achievement", GetId(achievement)},
                {"step", achievement.steps.IndexOf(step) + 1 }
            };
            TrackEvent(eventName, parameters);
        }
        void OnAchievementReward(Achievement achievement)
        {
            // Step-based achievements are skipped here. Their rewards are reported per step by the
            // two-argument overload that onStepReward calls.
            if (achievement is AchievementSteps)
                return;
            const string eventName = "AchievementRewardCollected";
            var parameters = new Dictionary<string, object>
            {
                {"achievement", GetId(achievement)},
                {"step", 3 }
            };
            TrackEvent(eventName, parameters);
        }
        void OnAchievementReward(AchievementSteps achievement, AchievementSteps.Step step)
        {
            const string eventName = "AchievementRewardCollected";
            var parameters = new Dictionary<string, object>
            {
                {"achievement", GetId(achievement)},
                {"step", achievement.steps.IndexOf(step) + 1 }
            };
            TrackEvent(eventName, parameters);
        }
        /// <summary>
        /// Starts a Flurry-only timed event named after the section id, so id "shop" gives
        /// "HubSection_shop". HubSectionClose must build the same name to end it.
        /// </summary>
        public void HubSectionOpen(UI.HubSection section)
        {
            if (section == null)
            {
                return;
            }
            StartTimedEvent("HubSection_" + section.id);
        }
        public void HubSectionClose(UI.HubSection section)
        {
            if (section == null)
            {
                return;
            }
            StopTimedEvent("HubSection_" + section.id);
        }

        /// <summary>
        /// Sends one LevelBegin summary, then one UnitLoadout event for each tower and each hero in
        /// the loadout.
        /// </summary>
        public void LevelBegin(GameData data, Loadout loadout)
        {
            var towers = new List<string>();
            var towerTypes = loadout.towers.GetList();
            for(int i = 0; i < towerTypes.Count; i++)
            {
                towers.Add(GetId(towerTypes[i]));
            }
            var heroTypes = loadout.heroes.GetList();
            for (int i = 0; i < heroTypes.Count; i++)
            {
                towers.Add(GetId(heroTypes[i]));
            }
            // Tower ids come first, then hero ids, joined by underscores: towers A and B with hero
            // H give "A_B_H". Any null entry appears as "null".
            string loadoutKey = string.Join("_", towers.ToArray());
            // The mission may be null. When it is, every restricted and imposed flag below is
            // false and the mission id is reported as "null".
            var mission = data.result.mission;


            const string eventName = "LevelBegin";
            var parameters = new Dictionary<string, object>
            {
                { "level", GetId(data.level) },
                { "mission", GetId(mission) },
                { "difficulty", (int)data.difficulty },
                { "loadout", loadoutKey }
            };
            TrackEvent(eventName, parameters);

            for(int i=0; i<towerTypes.Count; i++)
            {
                // A unit counts as restricted only when the mission enables its restriction list
                // and the unit is in that list. The imposed flag follows the same rule with the
                // imposed list.
                bool restricted = mission != null && mission.Properties.Parameters.UseRestrictedTowers &&
                    mission.Properties.Parameters.RestrictedTowers.Contains(towerTypes[i]);
                bool imposed = mission != null && mission.Properties.Parameters.UseImposedTowers &&
                    mission.Properties.Parameters.ImposedTowers.Contains(towerTypes[i]);

                const string eventNameUnit = "UnitLoadout";
                var parametersUnit = new Dictionary<string, object>
                {
                    { "level", GetId(data.level) },
                    { "mission", GetId(mission) },
                    { "difficulty", (int)data.difficulty },
                    { "unit", GetId(towerTypes[i]) },
                    { "restricted", restricted },
                    { "imposed", imposed },
                };
                TrackEvent(eventNameUnit, parametersUnit);
            }
            for (int i = 0; i < heroTypes.Count; i++)
            {
                bool restricted = mission != null && mission.Properties.Parameters.UseRestrictedHeroes && 
                    mission.Properties.Parameters.RestrictedHeroes.Contains(heroTypes[i]);
                bool imposed = mission != null && mission.Properties.Parameters.UseImposedHeroes && 
                    mission.Properties.Parameters.ImposedHeroes.Contains(heroTypes[i]);

                const string eventNameUnit = "UnitLoadout";
                var parametersUnit = new Dictionary<string, object>
                {
                    { "level", GetId(data.level) },
                    { "mission", GetId(mission) },
                    { "difficulty", (int)data.difficulty },
                    { "unit", GetId(heroTypes[i]) },
                    { "restricted", restricted },
                    { "imposed", imposed },
                };
                TrackEvent(eventNameUnit, parametersUnit);
            }
        }

        public void TrackLevelStop(string eventName, GameData data)
        {
        }

        /// <summary>
        /// Sends three kinds of events: the summary under eventName, a resource summary under
        /// eventName plus "Resource" (for example "LevelRestartResource"), and one UnitKills event
        /// per unit type that has kills. Restart and surrender reuse this method with their own
        /// names, but the UnitKills name stays the same.
        /// </summary>
        public void LevelEnd(GameData data, string eventName = "LevelEnd")
        {
            {
                // Duration is rounded to whole units. speedUpPercent is the share of the duration
                // spent sped up, so 30 out of 120 gives 25.
                var parameters = new Dictionary<string, object>
                {
                    { "level", GetId(data.level) },
                    { "mission", GetId(data.result.mission) },
                    { "difficulty", (int)data.difficulty },
                    { "life", data.result.livesLeft },
                    { "waves", data.result.waves },
                    { "callEarly", data.result.wavesCalledEarly },
                    { "lastChance", data.result.lastChanceUsed },
                    { "teleport", data.result.teleport },
                    { "duration", Mathf.RoundToInt(data.result.duration) },
                    { "speedUpPercent", Mathf.RoundToInt(data.result.speedUpDuration*100.0f/data.result.duration) },
                };
                TrackEvent(eventName, parameters);
            }

            {
                // resourceLeft is derived rather than stored: a total of 500 with 320 spent
                // reports 180.
                var parameters = new Dictionary<string, object>
                {
                    { "level", GetId(data.level) },
                    { "mission", GetId(data.result.mission) },
                    { "difficulty", (int)data.difficulty },
                    { "life", data.result.livesLeft },
                    { "waves", data.result.waves },
                    { "resourceTotal", data.result.resourcesTotal },
                    { "resourceSpent", data.result.resourcesSpent },
                    { "resourceLeft", (data.result.resourcesTotal - data.result.resourcesSpent) },
                };
                TrackEvent(eventName + "Resource", parameters);
            }
            
            // One event per unit type in the kill table, carrying that type's kill count.
            foreach(UnitType type in data.result.unitKills.Keys) {
                const string eventResultName = "UnitKills";
                var parameters = new Dictionary<string, object>
                {
                    { "level", GetId(data.level) },
                    { "mission", GetId(data.result.mission) },
                    { "difficulty", (int)data.difficulty },
                    { "life", data.result.livesLeft },
                    { "waves", data.result.waves },
                    { "unit", GetId(type) },
                    { "kills", data.result.unitKills[type] },
                };
                TrackEvent(eventResultName, parameters);
            }
        }

        public void LevelRestart(GameData data)
        {
            LevelEnd(data, "LevelRestart");
        }

        public void LevelSurrender(GameData data)
        {
            LevelEnd(data, "LevelSurrender");
        }

        /// <summary>
        /// Each pack event reports only the pack's id.
        /// </summary>
        public void PackAdd(Pack pack)
        {
            const string eventName = "PackAdd";
            var parameters = new Dictionary<string, object>
            {
                { "pack", pack.id },
            };
            TrackEvent(eventName, parameters);
        }

        public void PackUnlock(Pack pack)
        {
            const string eventName = "PackUnlock";
            var parameters = new Dictionary<string, object>
            {
                { "pack", pack.id },
            };
            TrackEvent(eventName, parameters);
        }

        public void PackAccelerate(Pack pack)
        {
            const string eventName = "PackAccelerate";
            var parameters = new Dictionary<string, object>
            {
                { "pack", pack.id },
            };
            TrackEvent(eventName, parameters);
        }

        public void PackOpen(Pack pack)
        {
            const string eventName = "PackOpen";
            var parameters = new Dictionary<string, object>
            {
                { "pack", pack.id },
            };
            TrackEvent(eventName, parameters);
        }

        public void UnitBuild(TowerType type)
        {
            const string eventName = "UnitBuild";
            var parameters = new Dictionary<string, object>
            {
                { "unit", GetId(type)}
            };
            TrackEvent(eventName, parameters);
        }

        public void UnitSell(TowerType type)
        {
            const string eventName = "UnitSell";
            var parameters = new Dictionary<string, object>
            {
                { "unit", GetId(type)}
            };
            TrackEvent(eventName, parameters);
        }

        public void UnitUpgradeLevel(TowerType type, int level)
        {
            const string eventName = "UnitUpgradeLevel";
            var parameters = new Dictionary<string, object>
            {
                { "unit", GetId(type)},
                { "level", level }
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// The bonus value is sent under the same "level" key that UnitUpgradeLevel uses.
        /// </summary>
        public void UnitUpgradeBonus(UnitType type, int bonus)
        {
            const string eventName = "UnitUpgradeBonus";
            var parameters = new Dictionary<string, object>
            {
                { "unit", GetId(type)},
                { "level", bonus }
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Reports the Tapjoy placement's name as the placement type.
        /// </summary>
        public void AdsComplete(TapjoyUnity.TJPlacement placement)
        {
            const string eventName = "AdsComplete";
            var parameters = new Dictionary<string, object>()
            {
                { "placementType", placement.GetName() }
            };
            TrackEvent(eventName, parameters);
        }

        public void ProductBuy(StoreItem item)
        {
            const string eventName = "ProductBuy";
            var parameters = new Dictionary<string, object>()
            {
                { "product", item.id }
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// The currency enum is sent by name. The reason's type and data are passed through as they
        /// are and stringified only for Flurry.
        /// </summary>
        public void WalletUpdate(Store.Currency currency, float amount, Wallet.UpdateReason reason)
        {
            const string eventName = "WalletUpdate";
            var parameters = new Dictionary<string, object>()
            {
                { "currency", currency.ToString() },
                { "amount", amount },
                { "type", reason.type },
                { "data", reason.data }
            };
            TrackEvent(eventName, parameters);
        }
        
        /// <summary>
        /// The choice is sent as an enum object, and Flurry receives its name through ToString.
        /// </summary>
        public void LastChanceChoice(UI.WinChancePopup.LastChanceChoice choice)
        {
            const string eventName = "LastChanceChoice";
            var parameters = new Dictionary<string, object>()
            {
                { "choice", choice }
            };
            TrackEvent(eventName, parameters);
        }

        /// <summary>
        /// Sends an empty parameter set, so Flurry receives an empty map.
        /// </summary>
        public void DailyRewardOpen()
        {
            const string eventName = "DailyRewardOpen";
            var parameters = new Dictionary<string, object>();
            TrackEvent(eventName, parameters);
        }
#endregion
    }
}
