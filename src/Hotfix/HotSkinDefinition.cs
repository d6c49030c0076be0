/*
 * Replaces SkinDefinition.ParseExtend to copy optional node fields into passHotData, writing each
 * key only when the node contains it. SkinDefinitionExtend reads two of these values back and
 * searches for a hero's rank skin. Both id getters return 0 for a null skin; otherwise they
 * convert the stored string with ToUInt32.
 */
using UnityEngine;
using System.Collections.Generic;
using wxb;
using Dalnoro.Module;
using Dalnoro.Defined;
using Qingame.Utils;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(Dalnoro.Defined.SkinDefinition))]
	internal class HotSkinDefinition
	{
		[ReplaceFunction]
		public static void ParseExtend(SkinDefinition source,BS2Info bS2Info,int[] node){
			string star;
			if(bS2Info.TryGetValue(node,"star",out star)){
				source.passHotData["star"] = star;
			}
			string showSkin;
			if(bS2Info.TryGetValue(node,"showSkin",out showSkin)){
				source.passHotData["showSkin"] = showSkin;
			}
			string harmoniousModelId;
			if(bS2Info.TryGetValue(node,"harmoniousModelId",out harmoniousModelId)){
				source.passHotData["harmoniousModelId"] = harmoniousModelId;
			}
			//增加echoDrawID，当皮肤是和谐状态时，显示的皮肤特效id
			string harmoniousDrawId;
			if(bS2Info.TryGetValue(node,"harmoniousDrawId",out harmoniousDrawId)){
				source.passHotData["harmoniousDrawId"] = harmoniousDrawId;
			}
			string special;
			if(bS2Info.TryGetValue(node,"special",out special)){
				source.passHotData["special"] = special;
			}
		}
	}
	
	//增加方法扩展
	public static class SkinDefinitionExtend{
		public static uint GetHarmoniousModelId(this SkinDefinition skin){
			if(skin!=null){
				string result;
				skin.passHotData.TryGetValue("harmoniousModelId", out result);
				return result.ToUInt32();
			}
			return 0;
		}
		public static uint GetHarmoniousDrawId(this SkinDefinition skin){
			if(skin!=null){
				string result;
				skin.passHotData.TryGetValue("harmoniousDrawId", out result);
				return result.ToUInt32();
			}
			return 0;
		}
		/// <summary>
		/// Among the Rank-type skins of heroId, returns the one with the largest parm that does not
		/// exceed rank, or null when none qualifies. Example: parms 1, 3, 5 with rank 4 give the
		/// skin with parm 3. When two skins have equal parms, the one found first is kept, because
		/// the comparison is strict.
		/// </summary>
		public static SkinDefinition GetRankBaseSkin(uint heroId,byte rank){
			List<SkinDefinition> skins = SkinDefined.GetInstance().list.FindAll(p=>p.chara == heroId && p.type == (byte)SkinType.Rank);
			if(skins!=null){
				SkinDefinition result = null;
				for(int i = 0; i < skins.Count; i++){
					SkinDefinition p = skins[i];
					if (p.parm <= rank)
					{
						if (result == null)
						{
							result = p;
						}
						else
						{
							if (p.parm> result.parm)
							{
								result = p;
							}
						}
					}
				}
				return result;
			}
			return null;
		}
	}
}
