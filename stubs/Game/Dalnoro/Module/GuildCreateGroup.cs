// Stand-in for the client's GuildCreateGroup: a UI part; its parts are filled on Awake; drawing does nothing.
// Its create button sends the guild typed in, its name and motto (GuildManager.CreateGuild) (_nameInput, _createBtn: the
// stand-in's own names, src names none).
// Left empty: Init (drawing of the form); OnEnable, OnDisable (Unity messages).
using Dalnoro.App.Guild;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildCreateGroup : MonoBehaviour
    {
        private UIInput _desInput;
        private UIInput _nameInput;
        private GameObject _createBtn;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_createBtn).onClick += go => GuildManager.CreateGuild(_nameInput.value, _desInput.value);
        }

        public void Init()
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }
    }
}
