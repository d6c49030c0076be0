/*
 * One row of the settings list. It shows a log entry's text with its note values filled in, a
 * toggle for whether the entry is shown, and up and down buttons to move it. Clicks do not change
 * data here; they report the definition id through clickUpCallback and clickSettingCallback, which
 * the settings panel assigns before each Init.
 */
using Dalnoro.App.PlayerLog;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class PlayerLogSettingItem : IGameHotFixItemInterface
    {
        public ToggleButton settingToggle;
       
		private UILabel _desLabel;
		private UnityEngine.GameObject _SettingBtn;
		private UnityEngine.GameObject _UpBtn;
		private UnityEngine.GameObject _DownBtn;

		private void GenAwake()
		{
			_desLabel = transform.Find("_desLabel").GetComponent<UILabel>();
			_SettingBtn = transform.Find("_SettingBtn").gameObject;
			_UpBtn = transform.Find("_UpBtn").gameObject;
			_DownBtn = transform.Find("_DownBtn").gameObject;
		}

		public override void Awake()
		{
			GenAwake();
			// The toggle sits on the same object as _SettingBtn, so GenAwake has to run first.
			settingToggle = _SettingBtn.GetComponent<ToggleButton>();
        }

        public System.Action<uint,bool> clickUpCallback;
        public System.Action<uint> clickSettingCallback;
        public PlayerLogData _data;
        public PlayerLogDefintion _def;
        public void Init(PlayerLogData data, PlayerLogShowSetting setting,int count)
        {
            // Only -1 counts as hidden here; any other value, including other negatives, shows the
            // toggle as selected.
            settingToggle.selected = setting.seletedIndex == -1 ? false : true;
            gameObject.name = setting.defid.ToString();
            PlayerLogDefintion def = PlayerLogDefined.GetInstance().GetDef(setting.defid);
            _def = def;
            string des = def.text;
            // Replaces each placeholder {i} with the formatted value of the note for type[i],
            // using 0 when the note is missing. For example, text "Won {0} of {1}" with two types
            // fills both from data.
            for (int i = 0; i < def.type.Length; i++)
            {
                uint type = def.type[i];
                PlayerLogNote note = data.GetNote( type);
                long noteValue = note != null ? note.value : 0;
                des = des.Replace("{" + i + "}", PlayerLogHelper.GetDes(noteValue, type));
            }
            //字符串
            _desLabel.text = des;


            if (settingToggle.selected)
            {
                //是否是第一个
                _UpBtn.gameObject.SetActive(setting.seletedIndex != 0);
                _DownBtn.gameObject.SetActive(setting.seletedIndex != count);

            }
            else
            {
                _UpBtn.gameObject.SetActive(false);
                _DownBtn.gameObject.SetActive(false);
            }
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_UpBtn).onClick += OnClickUp;
            UIEventListener.Get(_DownBtn).onClick += OnClickDown;
            UIEventListener.Get(settingToggle).onClick += OnClickSettingBtn;
        }
        public override void OnDisable()
        {
            UIEventListener.Get(_UpBtn).onClick -= OnClickUp;
            UIEventListener.Get(_DownBtn).onClick -= OnClickDown;
            UIEventListener.Get(settingToggle).onClick -= OnClickSettingBtn;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Down reuses clickUpCallback with isUp false.
        /// </summary>
        void OnClickDown(UnityEngine.GameObject go)
        {
            clickUpCallback((uint)_def.id, false);
        }

        void OnClickUp(UnityEngine.GameObject go)
        {
            clickUpCallback((uint)_def.id, true);
        }

        void OnClickSettingBtn(UnityEngine.GameObject go)
        {
            clickSettingCallback((uint)_def.id);
        }
    }
}
