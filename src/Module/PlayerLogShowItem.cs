/*
 * One read-only line of the log panel. Init fills the definition's placeholders {0}, {1}, … with
 * the formatted note values from PlayerLogData, the same way the settings row builds its text.
 */
using UnityEngine;
using Dalnoro.App.PlayerLog;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class PlayerLogShowItem : IGameHotFixItemInterface
    {
        public UILabel text;
      
        public override void Awake()
        {
            text = transform.Find("Label").GetComponent<UILabel>();
        }

        public void Init(PlayerLogDefintion def, PlayerLogData data)
        {
            gameObject.name = def.id.ToString();
            string des = def.text;
            for (int i = 0; i < def.type.Length; i++)
            {
                uint type = def.type[i];
                PlayerLogNote note = data.GetNote(type);
                // A type with no note is formatted as the value 0.
                long noteValue = note != null ? note.value : 0;
                des = des.Replace("{" + i + "}", PlayerLogHelper.GetDes(noteValue, type));
            }
            //字符串
            text.text = des;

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
