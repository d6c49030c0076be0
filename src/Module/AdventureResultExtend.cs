/*
 * Adds an optional extra description line to a battle result screen, with one label in the win
 * group and one in the lose group. Init stores the result and hides both labels. Win or Lose then
 * shows the matching label only when the result's passHotData holds an entry under the ArenaExDes
 * key, and uses that entry as its text. Until Init has been given a result, Win and Lose return
 * without effect.
 */
using UnityEngine;

using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.App.Duplicate;
using Dalnoro.Hotfix;


namespace Dalnoro.Module
{
    public class AdventureResultExtend : IGameHotFixItemInterface
    {
        /// <summary>
        /// Key looked up in BattleResultInfo.passHotData, not text that is displayed.
        /// </summary>
        public const string ArenaExDes = "ArenaExDes";
        private BattleResultInfo Info;
        private UILabel loseExDesLabel;
        private UILabel winExDesLabel;
        public override void Awake()
        {
            loseExDesLabel = transform.Find("LoseGroup/ArenaExtendInfo/DesLabel").GetComponent<UILabel>();
            winExDesLabel = transform.Find("WinGroup/Panel/ArenaExtendInfo/DesLabel").GetComponent<UILabel>();
        }

        public void Init(BattleResultInfo resultInfo)
        {
            Info = resultInfo;
            // Hiding both labels first means a result without the entry leaves them hidden, even
            // if this item showed a description for an earlier result.
            SetDefault();
        }

        public void Win()
        {
            if (Info == null)
                return;
            string arenaExDes;
            // A missing key leaves the label hidden, as SetDefault left it.
            if(Info.passHotData.TryGetValue(ArenaExDes, out arenaExDes))
            {
                winExDesLabel.gameObject.SetActive(true);
                winExDesLabel.text = arenaExDes;
            }
        }

        public void Lose()
        {
            if (Info == null)
                return;
            string arenaExDes;
            if (Info.passHotData.TryGetValue(ArenaExDes, out arenaExDes))
            {
                loseExDesLabel.gameObject.SetActive(true);
                loseExDesLabel.text = arenaExDes;
            }
        }


        private void SetDefault()
        {
            loseExDesLabel.gameObject.SetActive(false);
            winExDesLabel.gameObject.SetActive(false);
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
    }
}
