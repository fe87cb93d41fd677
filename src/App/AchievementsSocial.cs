/*
 * Mirrors local achievement events to the active Unity social platform while the player is signed
 * in. Start injects dependencies and subscribes to GameSocial's sign-in and sign-out events. A
 * successful sign-in attaches the completion and increment handlers and asks the platform for its
 * achievement list; sign-out detaches the handlers again. Progress is reported as a percentage.
 * When the loaded online list is resolved, a completion mismatch marks the local achievement
 * complete, and a progress mismatch keeps the higher of the two values.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using LorvaTor.Achievements;
using LorvaTor;
using LorvaTor.Injection;
using System.Linq;

namespace App
{
    public class AchievementsSocial : MonoBehaviour
    {
        /// <summary>
        /// When false, the online list is still loaded on sign-in, but ResolveAchievements returns
        /// without comparing anything.
        /// </summary>
        [SerializeField]
        bool resolveAchievementsOnLoad;

        [Inject(false)]
        GameSocial social;
        [Inject(false)]
        AchievementManager achievements;

        void Start()
        {
            // Injection must run before the listener calls below, because social is only set by
            // it.
            Injector.Inject(this);

            social.onSignInResult.AddListener(OnSocialSignIn);
            social.onSignOut.AddListener(OnSocialSignOut);
        }

        public void OnSocialSignOut()
        {
            achievements.onAchievementComplete.RemoveListener(OnAchievementComplete);
            achievements.onAchievementIncrement.RemoveListener(OnAchievementIncrement);
        }

        public void OnSocialSignIn(bool success)
        {
            if(!success)
                return;

            // Listening starts only after a successful sign-in, so local progress made while
            // signed out is not reported from here.
            achievements.onAchievementComplete.AddListener(OnAchievementComplete);
            achievements.onAchievementIncrement.AddListener(OnAchievementIncrement);

            // Online resolve
            Social.LoadAchievements(ResolveAchievements);
        }

        void OnAchievementComplete(Achievement achievement)
        {
            Debug.Log("AchievementsSocial :: onAchievementComplete");
            // A completed achievement is reported as 1 of 1, which becomes 100 percent.
            OnAchievementIncrement(achievement, 1, 1);
        }

        void OnAchievementIncrement(Achievement achievement, int current, int total)
        {
            string idOnline = string.Empty;

            idOnline = achievement.online.googlePlayId;

            // Both counts are cast to float before dividing so the ratio is not truncated: 3 of 4
            // gives 0.75, then 75.0 on the 0 to 100 scale ReportProgress takes.
            double progress = (float)current / (float)total;
            progress = progress * 100.0;

            // Achievements without a Google Play id send no report.
            if(!idOnline.IsNullOrEmpty())
            {
                Social.Active.ReportProgress(idOnline, progress, OnAchievementUpdate_Callback);
            }
        }

        void OnAchievementUpdate_Callback(bool success)
        {
        }

        void ResolveAchievements(UnityEngine.SocialPlatforms.IAchievement[] onlineAchievements)
        {
            if(!resolveAchievementsOnLoad)
                return;

            // Each online achievement is matched against the local ones by id in a nested scan.
            var localAchievements = achievements.achievements.achievements.ToArray();

            foreach(var onlineAchievement in onlineAchievements)
            {
                foreach(var localAchievement in localAchievements)
                {
                    if(localAchievement == null)
                        continue;

                    if(onlineAchievement.id == localAchievement.id)
                    {
                        // Compare Complete State
                        if(onlineAchievement.completed != localAchievement.IsComplete())
                        {
                            Debug.LogWarning("AchievementsSocial :: Completed State of "+localAchievement.id+" is different between online and local version. Set Completed everywhere");
                            // Only the local side is completed here, and the break skips the
                            // progress comparison for this pair.
                            localAchievement.Complete();
                            break;
                        }

                        // Progression
                        float localProgress = localAchievement.Progress / localAchievement.total * 100f;
                        if(onlineAchievement.percentCompleted != localProgress)
                        {
                            Debug.LogWarning("AchievementsSocial :: Progress State of "+localAchievement.id+" is different between online and local version. Set Highest Progress everywhere");
                            double highestProgress = onlineAchievement.percentCompleted > localProgress ? onlineAchievement.percentCompleted : localProgress;
                            // The highest percentage is converted back to local units: 40 percent
                            // of total 20 sets progress 8.
                            localAchievement.SetProgress((float)highestProgress * localAchievement.total / 100f, false);
                        }
                        // The scan stops at the first local achievement with a matching id.
                        break;
                    }
                }
            }
        }

        public void OpenAchievementUI()
        {
            Social.Active.ShowAchievementsUI();
        }

    }
}
