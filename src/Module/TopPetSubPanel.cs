/*
 * Wraps the pit row. Awake attaches a HotfixItem running TopPetPositionSubPanel to the
 * ChampionPetPositionSubPanel child and exposes it as petSubPanel, which TopPetFightSettingPanel
 * uses for events and pit updates. Init forwards to petSubPanel.Init, which loads the pits from
 * the arena handler's data.
 */
using UnityEngine;
using _Chronograph = System.Diagnostics.Stopwatch;
using Dalnoro.Hotfix;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Util;
using Dalnoro.Mount;
namespace Dalnoro.Module{
    public class TopPetSubPanel : IGameHotFixItemInterface {
       
        public TopPetPositionSubPanel petSubPanel;

        public override void Awake() {
            var hotfixItem = gameObject.transform.Find("ChampionPetPositionSubPanel").AddComponent<HotfixItem>();
			
            hotfixItem.InitWithHotfixName(typeof(TopPetPositionSubPanel).Name);
            petSubPanel = hotfixItem.panel as TopPetPositionSubPanel;
        }
		
        public void Init() {
           petSubPanel.Init(); 
        }

        public override void OnEnable() {
           
        }
		
        public override void OnDisable() {
           
        }

        public override void Start() {
            
        }
		
        public override void OnDestory() {
            
        }
    }
}
