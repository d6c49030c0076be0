/*
 * Backs a tooltip whose content is fixed in its prefab. The only logic finds the Bg widget, in
 * either Init or InitBg, and reports its width through GetWidth.
 */
using Dalnoro;
using Dalnoro.App;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class ProfessionDesTipsSkin : IGameHotFixTipsSkinInterface
    {
        public override void Awake()
        {
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            bg = transform.Find("Bg").GetComponent<UIWidget>();
        }

        public override UIWidget InitBg()
        {
            bg = transform.Find("Bg").GetComponent<UIWidget>();
            return bg;
        }

        public override int GetWidth()
        {
            // Returns 0 until Init or InitBg has found the background.
            if (bg != null)
            {
                return bg.width;
            }
            return 0;
        }

        public override void OnClose(UnityEngine.GameObject button = null)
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

        UIWidget bg;
    }
}
