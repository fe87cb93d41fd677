using System;

namespace App
{
    /// <summary>
    /// A countdown that its owner moves on with Update(Time.deltaTime). It runs from Start until
    /// duration has passed (a change of duration counts at once), then calls callback; Stop ends it
    /// without the callback.
    /// </summary>
    public class Timer
    {
        public float duration;
        public Action callback;

        float elapsed;
        bool running;

        public Timer(float duration)
        {
            this.duration = duration;
        }

        public void Start()
        {
            elapsed = 0;
            running = true;
        }

        public void Stop()
        {
            running = false;
        }

        public void Update(float deltaTime)
        {
            if (!running)
            {
                return;
            }

            elapsed += deltaTime;
            if (elapsed >= duration)
            {
                running = false;
                if (callback != null)
                {
                    callback();
                }
            }
        }

        public bool isRunning()
        {
            return running;
        }
    }
}
