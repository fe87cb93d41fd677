using UnityEngine;

namespace App
{
    // A ray from a source to a target; none shows while the target is null
    public class Beam : MonoBehaviour
    {
        protected Target target;
        protected Transform source;

        public virtual void LaunchAt(Target target, Transform source)
        {
            this.target = target;
            this.source = source;
        }
    }
}
