/*
 * Holds an arbitrary object, a byte and a uint on a hotfix UI item, with empty lifecycle hooks;
 * Clear resets data1 and num1 but leaves unitNum1 as it was.
 */
using Dalnoro.Hotfix;
using Dalnoro.Module;

namespace Dalnoro.Module
{
    public class UIObjectData : IGameHotFixItemInterface
    {
        public object data1;
        public byte num1;
        public uint unitNum1;
        public override void Awake()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
            
        }

        public void Clear()
        {
            data1 = null;
            num1 = 0;
        }
    }
}
