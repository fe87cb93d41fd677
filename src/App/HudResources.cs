/*
 * Start copies the level's resources and lives into two counters, then keeps them in step through
 * gameplay's update events until this object is destroyed.
 */
using LorvaTor.Injection;
using UI;
using UnityEngine;

namespace App
{
    // The level's resources and lives, as they change
    public class HudResources : MonoBehaviour
    {
        public ResourceCounter resources;
        public ResourceCounter life;

        [Inject(true)]
        Gameplay gameplay;

        void Start()
        {
            Injector.Inject(this);
            resources.value = gameplay.resources;
            life.value = gameplay.life;
            gameplay.onResourcesUpdate.AddListener(OnResourcesUpdate);
            gameplay.onLifeUpdate.AddListener(OnLifeUpdate);
        }

        void OnDestroy()
        {
            // If the object is destroyed before Start ran, gameplay was never injected and is
            // still null.
            if (gameplay != null)
            {
                gameplay.onResourcesUpdate.RemoveListener(OnResourcesUpdate);
                gameplay.onLifeUpdate.RemoveListener(OnLifeUpdate);
            }
        }

        void OnResourcesUpdate(float value, float before, float change, Transform from)
        {
            resources.value = value;
        }

        void OnLifeUpdate(float value, float before, float change, Transform from)
        {
            // This reads gameplay.life, not the value passed in.
            life.value = gameplay.life;
        }
    }
}
