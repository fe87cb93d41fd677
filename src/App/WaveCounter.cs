/*
 * Shows the localized title with the current and total wave numbers, and updates them whenever the
 * wave spawner starts a wave. The total is read once in Start from the spawner's wave list.
 */
using UnityEngine;
using UnityEngine.UI;
using LorvaTor.Injection;

namespace App
{
    public class WaveCounter : MonoBehaviour
    {
        public Text text;
        [Inject(false)] Gameplay gameplay;
        string title;
        int totalWaves;
        public string locale = "hud_waves";

        [Tooltip("Will use counter text value when empty, refer to 'system.string.format' on MSDN. IE: '{0}<color=#8cf239>/{1}</color>'")]
        string counterFormat = "{2} <color=#8cf239>{0}</color>/{1}";

        void Start()
        {
            Injector.Inject(this);

            title = Localization.Localize(locale);

            gameplay.waveSpawner.onWaveStart.AddListener(OnWaveStart);
            totalWaves = gameplay.waveSpawner.stream.waves.Length;
            SetCounter(0, totalWaves);
        }

        void OnWaveStart(Wave wave)
        {
            SetCounter(gameplay.waveSpawner.waveIndex, totalWaves);
        }

        void SetCounter(int current, int total)
        {
            // Max keeps the counter from showing 0, so SetCounter(0, 10) from Start shows 1/10.
            text.text = string.Format(counterFormat, Mathf.Max(current, 1), total, title);
        }
    }
}
