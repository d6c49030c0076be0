/*
 * Plays the arena entrance animation: Init starts a coroutine that plays the entrance sound, waits
 * 2.25 seconds, then hides this panel and opens the arena panel.
 */
using Qingame.Utils;
using Dalnoro.App.Loader;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System.Collections;
using UnityEngine;

namespace Dalnoro.Module
{
    class TopArenaEnterAnimPanel : IGameHotFixPanelInterface
    {
        Coroutine cor;
        public override void Awake()
        {
            maskClickClose = false;
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            cor = Tick.StartCoroutineInvoke(AnimCor());
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Disabling early stops the coroutine and the panel audio, so the arena panel is never
        /// opened.
        /// </summary>
        public override void OnDisable()
        {
            if (cor != null)
            {
                Tick.StopCoroutineInvoke(cor);
                cor = null;
            }
            SoundManager.StopPanelAudio();
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {

        }

        IEnumerator AnimCor()
        {
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("TopArenaEnterAnim"), false, 0.3f);

            // WaitForSeconds follows Time.timeScale, so the delay stretches or shrinks with the
            // game's time scale.
            yield return new WaitForSeconds(2.25f);
            UIManager.HideModule(HotfixUIModuleName.TopArenaEnterAnimPanel);
            UIManager.ShowModule(HotfixUIModuleName.TopArenaPanel);
        }
    }
}
