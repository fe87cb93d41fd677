/*
 * Plays the waves of a WaveStream in one coroutine, paced by a countdown timer that Update lowers
 * only while unpaused. For each wave, Run waits out any time beyond the ready window, marks the
 * wave ready and signals it, waits through the ready window, then starts the wave and spawns its
 * groups with their delays. CallEarly zeroes the timer to skip the current wait and reports a
 * bonus that shrinks as the ready window passes. Spawning begins after Init or with autoStart.
 * With firstWavePaused, the first wave waits for Resume or CallEarly.
 */
using LorvaTor.Drawer;
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using StringBuilder = System.Text.StringBuilder;

namespace App
{
    public class WaveSpawner : MonoBehaviour
    {
        [Tooltip("Time between two waves")]
        public float timeBetweenWaves = 10;
        [Tooltip("Time before the start of the wave for early call")]
        public float timeWaveReady = 10;
        [Tooltip("Overriden by game difficulty")]
        public Stat earlyCallBonus = new Stat(20);
        public WaveStream stream;
        [Tooltip("Pause the first wave")]
        public bool firstWavePaused = true;
        [Tooltip("Start the spawning without having to call Init()")]
        public bool autoStart;
        [Tooltip("Don't wait the time between wave for the first")]
        public bool startDirectly;
        [Tooltip("How much ALL waves will loop (mostly for debug)")]
        public int loop = 1;
        [HideInInspector]
        public float timer;
        [HideInInspector]
        public int waveIndex;
        [Header("Events")]
        public BonusEvent onEarlyWave = new BonusEvent();
        public WaveReadyEvent onWaveReady = new WaveReadyEvent();
        public WaveEvent onWaveStart = new WaveEvent();
        public SpawnEvent onWaveSpawn = new SpawnEvent();
        /// <summary>
        /// False while a wave waits beyond its ready window, true from the start of the ready
        /// window onward.
        /// </summary>
        bool ready;
        bool paused = true;
        /// <summary>
        /// The timer value when the ready window opened; it is the denominator in Progress.
        /// </summary>
        float bonusStartTime;

        void Start()
        {
            if (autoStart)
                Init();
        }

        void OnDestroy()
        {
            StopAllCoroutines();
        }

        void Update()
        {
            if (!paused)
                timer -= Time.deltaTime;
        }

        public void Init()
        {
            paused = firstWavePaused;
            StartCoroutine(Run());
            // StartCoroutine runs Run up to its first wait, so this overwrites the ready countdown
            // Run just set. A paused first wave therefore starts as soon as it is unpaused.
            if (firstWavePaused)
                timer = 0;
        }

        public void CallEarly(Transform from)
        {
            // Calling early also unpauses, which starts a paused first wave.
            if (paused)
                Resume();
            // Read before zeroing the timer, because the bonus depends on the time left.
            int oldCurrentBonus = GetCurrentBonus();
            NextWave();
            onEarlyWave.Invoke(oldCurrentBonus, from);
        }

        public int GetCurrentBonus()
        {
            // No bonus before the first wave has started.
            if (waveIndex == 0)
                return 0;
            // Before the ready window, the full bonus is paid, rounded.
            if (!ready)
                return Mathf.RoundToInt(earlyCallBonus.value);
            float progress = 1 - Progress();
            // With bonus 20, a 10-second window and 4 seconds left, progress is 0.6, so 20*0.4
            // gives 8.
            return Mathf.CeilToInt(earlyCallBonus.value * progress);
        }

        public float Progress()
        {
            if (!ready)
                return 0f;
            // The fraction of the ready window that has elapsed.
            return (bonusStartTime - timer) / bonusStartTime;
        }

        public bool TimerIsDone()
        {
            if (paused)
                return false;
            // While paused, no wait ends.
            return timer <= 0;
        }

        public void NextWave()
        {
            timer = 0;
        }

        public Wave GetFirstWave()
        {
            return stream.waves[0];
        }

        public bool WaitingToStartFirstWave()
        {
            return paused && waveIndex == 0;
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }

        public int Count()
        {
            return stream.waves.Length;
        }


        IEnumerator Run()
        {

            for (int l = 0; l < loop; l++)
            {
                foreach (Wave wave in stream.waves)
                {

                    // The first wave waits only the ready window, or none with startDirectly.
                    // Later waves wait the gap plus the first group's time, because the spawn loop
                    // skips the first group's delay.
                    if (waveIndex == 0)
                        timer = startDirectly ? 0 : timeWaveReady;
                    else
                        timer = timeBetweenWaves + (wave.spawns.Length > 0 ? wave.spawns[0].time : 0);

                    // With a gap of 10, a first group at 3 and a window of 10, the timer is 13:
                    // the wave waits 3 seconds not ready, then 10 seconds ready.
                    if (timer > timeWaveReady)
                    {
                        ready = false;
                        timer -= timeWaveReady;
                        yield return new WaitUntil(TimerIsDone);
                        timer = timeWaveReady;
                    }

                    ready = true;
                    bonusStartTime = timer;
                    onWaveReady.Invoke(wave);
                    yield return new WaitUntil(TimerIsDone);

                    // Incremented before onWaveStart, so listeners see the 1-based wave number.
                    waveIndex++;
                    onWaveStart.Invoke(wave);

                    for (int i = 0; i < wave.spawns.Length; i++)
                    {
                        WaveSpawn spawn = wave.spawns[i];
                        // Each later group waits its own time after the previous group, not from
                        // the start of the wave.
                        if (spawn.time > 0 && i > 0)
                        {
                            timer = spawn.time;
                            yield return new WaitUntil(TimerIsDone);
                        }
                        DoSpawn(spawn);
                    }
                }
            }

        }

        void DoSpawn(WaveSpawn spawn)
        {
            Lane lane = Lane.GetLane(spawn.lane);
            // A group whose lane name is unknown is skipped.
            if (lane == null)
                return;
            int count = spawn.units.Length;
            Transform[] units = new Transform[count];
            for (int i = 0; i < count; ++i)
            {
                LaneFollower o = Instantiate(spawn.units[i]);
                units[i] = o.transform;
                o.transform.SetParent(transform);
                o.transform.position = lane.input.transform.position;
                o.lane = lane;
                if (spawn.formation != null)
                    o.offset = spawn.formation.GetOffset(i, count);
            }
            onWaveSpawn.Invoke(units);
        }
    }
}
