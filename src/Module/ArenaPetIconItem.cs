/*
 * Holds one pet icon slot: a uid and index set by callers, and an IconLoad that is pointed at an
 * icon in "Icon/Unit". InitPet takes the icon id from the pet's skin definition when showId is
 * nonzero, and otherwise from the pet's own definition looked up by petId; the other overload
 * takes the icon id directly. Clear resets uid to 0 and clears the icon but keeps index.
 */
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.Pet;
using Dalnoro.Defined;

namespace Dalnoro.Module {
    public class ArenaPetIconItem : IGameHotFixItemInterface {

        public uint uid = 0;
        public IconLoad Icon;
        public int index = 0;

        public void SetIndex(int index) {
            this.index = index;
        }

        public void SetUid(uint uid) {
            this.uid = uid;
        }

        public void Clear() {
            uid = 0;
            if( null != Icon ) {
                Icon.Clear();
            }
        }

        public override void Awake(){}
        public override void OnDestory(){}
        public override void OnDisable(){}
        public override void OnEnable(){}
        public override void Start(){}

        /// <summary>
        /// Does nothing if Icon or the pet info is null, or if the looked-up definition is missing,
        /// so in those cases the icon keeps whatever it showed before.
        /// </summary>
        public void InitPet( PetInfo targetPetInfo ) {
            if( null != Icon && null != targetPetInfo ) {
                if( 0 != targetPetInfo.showId ) {
                    PetSkinDefinition petSkinInfo = PetSkinDefined.GetInstance().GetSkinDefinition( targetPetInfo.showId );
                    if( null != petSkinInfo ) {
                        Icon.Init( "Icon/Unit" , petSkinInfo.iconId );
                    }
                } else {
                    NewPetDefinition petDefinition = PetUpgradeDefined.GetInstance().GetPetDefinitionById( targetPetInfo.petId );
                    if( null != petDefinition ) {
                        Icon.Init( "Icon/Unit" , petDefinition.iconId );
                    }
                }
            }
        }

        public void InitPet( uint iconId ) {
            if( null != Icon ) {
                Icon.Init( "Icon/Unit" , iconId );
            }
        }
    }
}
