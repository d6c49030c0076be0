using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    public class HealthAdvicePanelEx : IGameHotFixItemInterface
    {
        public override void Awake()
        {
            Transform tran = transform.Find("Label");
            if (tran != null)
            {
                UILabel label = tran.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = "著作权人：示例软件公司 出版单位：样本出版社 运营单位：范例运营公司\nISBN：978-7-7979-1610-3 审批文号：新广出审[2016]2799号 来文文号：京新广字[2016]1137号\n抵制不良游戏，拒绝盗版游戏。注意自我保护，谨防受骗上当。适度游戏益脑，沉迷游戏伤身。合理安排时间，享受健康生活";
                }
            }
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            
        }

        public override void OnEnable()
        {
            // Same lookup and text as in Awake, repeated here so the label is written again
            // whenever the object is re-enabled.
            Transform tran = transform.Find("Label");
            if (tran != null)
            {
                UILabel label = tran.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = "著作权人：示例软件公司 出版单位：样本出版社 运营单位：范例运营公司\nISBN：978-7-7979-1610-3 审批文号：新广出审[2016]2799号 来文文号：京新广字[2016]1137号\n抵制不良游戏，拒绝盗版游戏。注意自我保护，谨防受骗上当。适度游戏益脑，沉迷游戏伤身。合理安排时间，享受健康生活";
                }
            }
        }

        public override void Start()
        {
        }
    }
}
