// Stand-in for the Unity engine's Behaviour (UnityEngine): a component that can be enabled and
// disabled (OnEnable/OnDisable follow).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (!destroyed)
                {
                    LifeCycle.Refresh(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && go.activeInHierarchy; }
        }
    }
}
