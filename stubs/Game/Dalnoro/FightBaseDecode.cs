// Stand-in for the client's FightBaseDecode: decodes each record of a fight's log (its code in "a", its fields in "b".."k"),
// a proto record from the server or a replay's table, into the log's FightLogInfo: src's codes 7 (an HP change) and 23 (an
// added buff) go into the current round (before the first, into the log's opening), any code but the stand-in's own to
// SetDefault (src's 33: the players' info). The stand-in's own codes: 1 a unit (FightUnitInfo), 2 a round's start, 3 the
// result (b the winner's user id, to SetFightResult).
// Left empty: SetFightResult, SetDefault (src's patches replace them whole).
using System.Collections;
using System.Collections.Generic;
using Dalnoro.App.Fight;
using Qingame.Sproto;

namespace Dalnoro
{
    public class FightBaseDecode
    {
        public const byte UnitCode = 1;
        public const byte RoundCode = 2;
        public const byte ResultCode = 3;

        // One record, given as its proto (data) or its table.
        public void Decode(byte code, SpObject data, Hashtable table, FightLogInfo logInfo)
        {
            List<FightRoundInfo> rounds = logInfo.fightRoundList;
            List<BaseFightInfo> steps = rounds.Count > 0 ? rounds[rounds.Count - 1].subList : logInfo.startInfoList;
            switch (code)
            {
                case UnitCode:
                    logInfo.fightUnitList.Add(data != null ? FightUnitInfo.CreateFromProto(data)
                        : FightUnitInfo.CreateFromTable(table));
                    break;
                case RoundCode:
                    rounds.Add(new FightRoundInfo { infoType = code });
                    break;
                case 7:
                    steps.Add(data != null ? FightHpChangeInfo.CreateFromProto(data)
                        : FightHpChangeInfo.CreateFromTable(table));
                    break;
                case 23:
                    FightAddBuffUid buff = data != null ? FightAddBuffUid.CreateFromProto(data)
                        : FightAddBuffUid.CreateFromTable(table);
                    steps.Add(new FightAddBuffInfo { infoType = code, buffUid = buff, otherBuff = buff.GetOtherBuff() });
                    break;
                case ResultCode:
                    SetFightResult(data, table, logInfo);
                    break;
                default:
                    SetDefault(data, table, code, logInfo);
                    break;
            }
        }
        public bool SetFightResult(SpObject data, Hashtable table, FightLogInfo logInfo)
        { return default; }
        public void SetDefault(SpObject data, Hashtable table, byte type, FightLogInfo logInfo)
        { }
    }
}
