namespace Dalnoro.Enums
{
    /// <summary>
    /// 协议map类，对应sproto文件
    /// </summary>
    class HotfixCommand
    {
        #region 聊天模块

        /// <summary>
        /// 聊天离线信息获取 4123（协议号）
        /// 详见文档 4123
        /// </summary>
        public const string Chat_GetOffLine_4123 = "c4123";
        #endregion

        #region 冒险模块

        /// <summary>
        /// 领取Boss奖励 4144（协议号）
        /// </summary>
        public const string Adventure_Get_BossAward_4144 = "c4144";

        #endregion

        #region 新灵兽

        /// <summary>
        /// 请求灵兽列表 4133
        /// </summary>
        public const string NewPet_Req_GetList_4133 = "c4133";
        /// <summary>
        /// 请求灵兽升级 4129
        /// </summary>
        public const string NewPet_Req_LevelUp_4129 = "c4129";
        /// <summary>
        /// 请求灵兽分解 4130
        /// </summary>
        public const string NewPet_Req_Disolve_4130 = "c4130";
        /// <summary>
        /// 请求灵兽进阶 4131
        /// </summary>
        public const string NewPet_Req_Advance_4131 = "c4131";
        /// <summary>
        /// 请求灵兽扭蛋 4132
        /// </summary>
        public const string NewPet_Req_Quality_4132 = "c4132";
        /// <summary>
        /// 请求锁定灵兽 4152
        /// </summary>
        public const string NewPet_Lock_Pet_4152 = "c4152";
        /// <summary>
        /// 请求下阵灵兽 4153
        /// </summary>
        public const string NewPet_DownLine_Pet_4153 = "c4153";
        /// <summary>
        /// 请求灵兽放生 4159
        /// </summary>
        public const string NewPet_Award_4159 = "c4159";
        /// <summary>
        /// 请求批量放生灵兽 4160
        /// </summary>
        public const string NewPet_AwardPets_4160 = "c4160";
        /// <summary>
        /// 请求兑换灵兽 4211
        /// </summary>
        public const string NewPet_Exchange_Pet_4211 = "c4211";
        /// <summary>
        /// 灵兽激活推送 2215
        /// </summary>
        public const string NewPet_AddListener_PetActive_2215 = "c2215";
        /// <summary>
        /// 灵兽删除灵兽 2216
        /// </summary>
        public const string NewPet_Delete_Pet_2216 = "c2216";
        /// <summary>
        /// 灵兽开启附属技能界面
        /// </summary>
        public const string NewPet_OpenDependents_4293 = "c4293";
        /// <summary>
        /// 灵兽穿戴附属技能
        /// </summary>
        public const string NewPet_WearDependents_4294 = "c4294";
        /// <summary>
        /// 灵兽附属技能升级
        /// </summary>
        public const string NewPet_UpDependents_4295 = "c4295";
        /// <summary>
        /// 灵兽选择附属技能
        /// </summary>
        public const string NewPet_SelectSkillDependents_4296 = "c4296";

        #endregion

        #region 公会

        /// <summary>
        /// 公会副本buff推送 2217
        /// </summary>
        public const string Guild_Duplicate_BuffPush_2217 = "c2217";
        /// <summary>
        /// 公会副本buff购买 3194
        /// </summary>
        public const string Guild_Duplicate_BuyBuff_3194 = "c3194";
        /// <summary>
        /// 公会任务活跃度推送 2218
        /// </summary>
        public const string Guild_Task_Liveness_Change_2218 = "c2218";
        /// <summary>
        /// 领取公会任务宝箱 4134
        /// </summary>
        public const string Guild_Task_Liveness_Award_4134 = "c4134";

        #endregion

        #region 雪原

        /// <summary>
        /// 雪原获取信息 4135
        /// </summary>
        public const string SnowZone_GetInfo_4135 = "c4135";
        /// <summary>
        /// 雪原选择人物 4136
        /// </summary>
        public const string SnowZone_SelectHero_4136 = "c4136";
        /// <summary>
        /// 雪原战斗 4137
        /// </summary>
        public const string SnowZone_Battle_4137 = "c4137";
        /// <summary>
        /// 雪原设置随机 4138
        /// </summary>
        public const string SnowZone_SetRandom_4138 = "c4138";
        /// <summary>
        /// 雪原刷新 4139
        /// </summary>
        public const string SnowZone_Refresh_4139 = "c4139";
        /// <summary>
        /// 雪原交换随从 4140
        /// </summary>
        public const string SnowZone_Swep_4140 = "c4140";
        /// <summary>
        /// 雪原提升技能 4141
        /// </summary>
        public const string SnowZone_SkillUp_4141 = "c4141";
        /// <summary>
        /// 雪原浮空岛 4147
        /// </summary>
        public const string SnowZone_FloatingSend_4147 = "c4147";
        /// <summary>
        /// 雪原首通奖励 4142
        /// </summary>
        public const string SnowZone_GetFirstAwasd_4142 = "c4142";
        /// <summary>
        /// 雪原随机兑换 4143
        /// </summary>
        public const string SnowZone_Exchange_4143 = "c4143";

        #endregion

        #region 沙漠绿洲

        /// <summary>
        /// 获取信息 4281
        /// </summary>
        public const string SandGreen_GetInfo_4281 = "c4281";
        /// <summary>
        /// 选择人物 4282
        /// </summary>
        public const string SandGreen_SelectHero_4282 = "c4282";
        /// <summary>
        /// 战斗 4283
        /// </summary>
        public const string SandGreen_Battle_4283 = "c4283";
        /// <summary>
        /// 设置随机 4284
        /// </summary>
        public const string SandGreen_SetRandom_4284 = "c4284";
        /// <summary>
        /// 刷新 4285
        /// </summary>
        public const string SandGreen_Refresh_4285 = "c4285";
        /// <summary>
        /// 交换随从 4286
        /// </summary>
        public const string SandGreen_Swep_4286 = "c4286";
        /// <summary>
        /// 提升技能 4287
        /// </summary>
        public const string SandGreen_SkillUp_4287 = "c4287";
        /// <summary>
        /// 首通奖励 4288
        /// </summary>
        public const string SandGreen_GetFirstAwasd_4288 = "c4288";
        /// <summary>
        /// 随机兑换 4289
        /// </summary>
        public const string SandGreen_Exchange_4289 = "c4289";
        /// <summary>
        /// 浮空岛  4290
        /// </summary>
        public const string SandGreen_FloatingSend_4290 = "c4290";

        #endregion

        #region 剧情同享

        /// <summary>
        /// 请求阅读剧情 4145
        /// </summary>
        public const string Story_ReqReadStory_4145 = "c4145";
        /// <summary>
        /// 防止客户端假完成的剧情完成请求4146（自行设计4146）
        /// </summary>
        public const string Story_FirstReadStoryFinsh_4146 = "c4146";

        #endregion

        #region 邀请有礼
        /// <summary>
        /// 请求邀请有礼数据 4148 
        /// </summary>
        public const string Invitation_GetInfo_4148 = "c4148";

        /// <summary>
        ///  请求建立邀请关系
        /// </summary>
        public const string Invitation_Buid_4149 = "c4149";

        /// <summary>
        /// 领取礼包
        /// </summary>
        public const string Invitation_GetAwad_4150 = "c4150";

        /// <summary>
        /// 删除邀请关系
        /// </summary>
        public const string Invitation_Delete_4151 = "c4151";

        /// <summary>
        /// 申请列表推送
        /// </summary>
        public const string Invitation_ApplyPush_2221 = "c2221";

        /// <summary>
        /// 领取待领取的礼包
        /// </summary>
        public const string Invitation_Accept_4171 = "c4171";

        /// <summary>
        /// 获取申请列表
        /// </summary>
        public const string Invitation_ApplyList_4172 = "c4172";

        /// <summary>
        /// 获取地址
        /// </summary>
        public const string Address_Get_4170 = "c4170";
        /// <summary>
        /// 获取地址设置
        /// </summary>
        public const string Address_Set_4168 = "c4168";

        /// <summary>
        /// 邀请新玩家
        /// </summary>
        public const string Invitation_SetAutomatic_4506 = "c4506";
        #endregion

        #region 红点系统
        /// <summary>
        /// 请求排行榜信息
        /// </summary>
        public const string RankSystem_RankAwardInfo_4158 = "c4158";

        /// <summary>
        /// 领取奖励推送
        /// </summary>
        public const string RankSystem_RankAward_Push_2219 = "c2219";

        /// <summary>
        /// 请求排行榜
        /// </summary>
        public const string RankSystem_RankTopInfo_4157 = "c4157";

        /// <summary>
        /// 选择战力最强的玩家的信息
        /// </summary>
        public const string RankSystem_GetTopScore_4154 = "c4154";

        /// <summary>
        /// 点赞
        /// </summary>
        public const string RankSystem_ReqLike_4155 = "c4155";

        /// <summary>
        /// 领取每日奖励
        /// </summary>
        public const string RankSystem_GetAward_4156 = "c4156";

        /// <summary>
        /// 点赞推送
        /// </summary>
        public const string RankSystem_Like_Push_2220 = "c2220";
        #endregion

        #region 武道会

        /// <summary>
        /// 个人信息 
        /// </summary>
        public const string TopArena_PersonalInfo_4161 = "c4161";

        /// <summary>
        /// 查看战绩 
        /// </summary>
        public const string TopArena_FightRecord_4162 = "c4162";

        /// <summary>
        /// 查看冠军信息
        /// </summary>
        public const string TopArena_ChampInfo_4163 = "c4163";

        /// <summary>
        /// 支持记录
        /// </summary>
        public const string TopArena_SupportRecord_4164 = "c4164";

        /// <summary>
        /// 支持
        /// </summary>
        public const string TopArena_Support_4165 = "c4165";

        /// <summary>
        /// 获取竞技小组情况
        /// </summary>
        public const string TopArena_FightGroupSupport_4166 = "c4166";

        /// <summary>
        /// 进入战斗场景 
        /// </summary>
        public const string TopArena_ReqEnterFight_4167 = "c4167";

        /// <summary>
        /// 获取每日奖 
        /// </summary>
        public const string TopArena_ReqGetDailyPrize_4169 = "c4169";

        /// <summary>
        /// 保存防守阵容
        /// </summary>
        public const string TopArena_ReqSaveFormation_4185 = "c4185";

        /// <summary>
        /// 队伍点赞记录
        /// </summary>
        public const string TopArena_ReqLikeRecord_4193 = "c4193";

        /// <summary>
        /// 队伍点赞
        /// </summary>
        public const string TopArena_ReqLike_4194 = "c4194";

        /// <summary>
        /// Every code in this class is the letter "c" followed by the protocol number, and the same
        /// number ends the constant's name. When a code is added or renumbered, keep both in step,
        /// because the name is the only record of the number.
        /// </summary>
        public const string TopArena_ReqClearFightCD_4209 = "c4209";
        #endregion

        #region 太虚幻境
        /// <summary>
        /// 获取构筑信息
        /// </summary>
        public const string TaixuMirage_InitInfo_4173 = "c4173";

        /// <summary>
        /// 前进构筑
        /// </summary>
        public const string TaixuMirage_BuildUp_4174 = "c4174";

        /// <summary>
        /// 获得建筑
        /// </summary>
        public const string TaixuMirage_BuildGet_4175 = "c4175";

        /// <summary>
        /// 建筑增补英雄
        /// </summary>
        public const string TaixuMirage_BuildAddHero_4176 = "c4176";

        /// <summary>
        /// 建筑增补技能
        /// </summary>
        public const string TaixuMirage_BuildSkillUp_4177 = "c4177";

        /// <summary>
        /// 建筑英雄更换技能
        /// </summary>
        public const string TaixuMirage_BuildAddSkill_4178 = "c4178";

        /// <summary>
        /// 洗髓功能：节点建筑技能重置
        /// </summary>
        public const string TaixuMirage_BuildSkillReset_4183 = "c4183";

        /// <summary>
        /// 攻防战移动
        /// </summary>
        public const string TaixuMirage_FightMove_4180 = "c4180";

        /// <summary>
        /// 攻防战节点(武道会/战斗/守卫/领土)
        /// </summary>
        public const string TaixuMirage_Fight_4181 = "c4181";

        /// <summary>
        /// 攻防战节点(商店)
        /// </summary>
        public const string TaixuMirage_FightShop_4182 = "c4182";

        /// <summary>
        /// The alchemy codes 4213 and 4214 follow the 418x codes of this section. Numbers are not
        /// contiguous within a feature, so look up a code by its name, not by its position.
        /// </summary>
        public const string TaixuMirage_UseAlchemy_4213 = "c4213";
        public const string TaixuMirage_GetAlchemyAward_4214 = "c4214";
        /// <summary>
        /// 4314 sits here with the 417x–421x codes of the same feature. Place a new code by its
        /// feature, not by its number.
        /// </summary>
        public const string TaixuMirage_FightShops_4314 = "c4314";
        /// <summary>
        /// 4374 also belongs to this feature, although it is numbered far from the rest of the
        /// section.
        /// </summary>
        public const string TaixuMirage_PropLog_4374 = "c4374";

        /// <summary>
        /// 武道会个人排行榜页签
        /// </summary>
        public const string HeroRank_OnePut_4184 = "c4184";
        #endregion

        #region 英雄新皮肤

        /// <summary>
        /// 删除皮肤时推送 2222
        /// </summary>
        public const string NewSkin_Remove_2222 = "c2222";

        /// <summary>
        /// 增加新皮肤时推送 2223
        /// </summary>
        public const string NewSkin_Add_2223 = "c2223";

        /// <summary>
        /// 获取新皮肤列表
        /// </summary>
        public const string NewSkin_GetList_4186 = "c4186";

        /// <summary>
        /// 提升新皮肤等级
        /// </summary>
        public const string NewSkin_LevelUp_4187 = "c4187";

        /// <summary>
        /// 穿戴新皮肤
        /// </summary>
        public const string NewSkin_Wear_4188 = "c4188";

        /// <summary>
        /// 卸下新皮肤
        /// </summary>
        public const string NewSkin_PutOut_4189 = "c4189";

        /// <summary>
        /// 锁定新皮肤
        /// </summary>
        public const string NewSkin_Lock_4191 = "c4191";

        /// <summary>
        /// 分解新皮肤
        /// </summary>
        public const string NewSkin_Decompose_4190 = "c4190";
        /// <summary>
        /// （战力榜）角色
        /// </summary>
        public const string NewSkin_Book_4192 = "c4192";
        /// <summary>
        /// 隐藏皮肤
        /// </summary>
        public const string NewSkin_Hide_4503 = "c4503";
        #endregion

        #region 英雄真须
        /// <summary>
        /// 解锁仙典
        /// </summary>
        public const string HeroMagic_UnlockLib_4195 = "c4195";

        /// <summary>
        /// 选择仙典
        /// </summary>
        public const string HeroMagic_Select_4196 = "c4196";
        /// <summary>
        /// 切换轮替队
        /// </summary>
        public const string HeroEnergize_SwitchGroup_4387 = "c4387";
        /// <summary>
        /// 竞技场个人积分推送
        /// </summary>
        public const string FairArena_ScorePush_2224 = "c2224";
        #endregion

        #region 神阵新协议50305

        /// <summary>
        /// 神阵英雄列表请求
        /// </summary>
        public const string FairArena_HeroList_4197 = "c4197";

        /// <summary>
        /// 神阵初始化信息
        /// </summary>
        public const string FairArena_InitInfo_4198 = "c4198";

        /// <summary>
        /// 神阵保存
        /// </summary>
        public const string FairArena_Save_4199 = "c4199";

        /// <summary>
        /// 请求装备
        /// </summary>
        public const string FairArena_SetHero_4200 = "c4200";

        /// <summary>
        /// 请求卸载
        /// </summary>
        public const string FairArena_GetHero_4201 = "c4201";

        /// <summary>
        /// 神阵刷新对手
        /// </summary>
        public const string FairArena_Refresh_4202 = "c4202";

        /// <summary>
        /// 神阵战斗
        /// </summary>
        public const string FairArena_Fight_4203 = "c4203";

        /// <summary>
        /// 神阵首通奖励
        /// </summary>
        public const string FairArena_FirstAward_4204 = "c4204";

        /// <summary>
        /// 神阵战报
        /// </summary>
        public const string FairArena_FightLog_4205 = "c4205";

        /// <summary>
        /// 神阵挑战次数购买
        /// </summary>
        public const string FairArena_BuyFightTimes_4206 = "c4206";

        /// <summary>
        /// 神阵我的排名
        /// </summary>
        public const string FairArena_GetRankNum_4207 = "c4207";

        /// <summary>
        /// 查看其他玩家神阵阵容
        /// </summary>
        public const string FairArena_GetOtherFormation_4208 = "c4208";
        #endregion

        #region 公会排行榜
        /// <summary>
        /// 公会排行榜列表
        /// </summary>
        public const string Guild_ScoreRankList_4210 = "c4210";

        /// <summary>
        /// 申请退出公会
        /// </summary>
        public const string Guild_PreQuit_4484 = "c4484";
        #endregion

        #region 称号系统详细修改

        /// <summary>
        /// 佩戴称号4212
        /// </summary>
        public const string Role_set_Title_4212 = "c4212";

        #endregion

        #region 头像展示人物指定与图鉴
        //Req
        /// <summary>
        /// 佩戴角色展示
        /// </summary>
        public const string Role_set_Model_4272 = "c4272";

        /// <summary>
        /// 佩戴仙灵展示
        /// </summary>
        public const string Role_set_Faeries_4369 = "c4369";

        /// <summary>
        /// 佩戴称号展示
        /// </summary>
        public const string Role_set_Medal_4273 = "c4273";

        /// <summary>
        /// 查看众王争霸信息
        /// </summary>
        public const string Role_Get_TopChampion_4262 = "c4262";
        /// <summary>
        /// 佩戴仙境展示
        /// </summary>
        public const string Role_set_Honor_4248 = "c4248";

        /// <summary>
        /// 生日设置（与注册二选一）
        /// </summary>
        public const string User_set_BirthDay_4398 = "c4398";
       #endregion
        #region 玩家账户删除
        /// <summary>
        /// 玩家删除账号请求 3001
        /// </summary>
        public const string User_Delete_3001 = "c3001";
        #endregion
        #region 凌霄塔
        /// <summary>
        /// 凌霄塔信息（已完成两次推送）
        /// </summary>
        public const string StrokeCat_Init_4292 = "c4292";
        /// <summary>
        /// 凌霄塔领取
        /// </summary>
        public const string StrokeCat_StrokeAward_4291 = "c4291";
        #endregion

        #region 宝石镶嵌（熔炼&feature1722）

        /// <summary>
        /// The three gemstone codes 4215–4217 are consecutive. Lock, at 4486, was added to the same
        /// section much later in the numbering.
        /// </summary>
        public const string Gemstone_Wear_4215 = "c4215";
        public const string Gemstone_Put_4216 = "c4216";
        public const string Gemstone_Up_4217 = "c4217";
        /// <summary>
        /// 宝石锁定
        /// </summary>
        public const string Gemstone_Lock_4486 = "c4486";
        #endregion

        #region 公会战8.0  familywar1683
        /// <summary>
        /// 请求公会战信息
        /// </summary>
        public const string GuildWarNew_RequestInfo_4218 = "c4218";

        /// <summary>
        /// 领取成员奖励
        /// </summary>
        public const string GuildWarNew_Member_4219 = "c4219";

        /// <summary>
        /// 领取据点奖励
        /// </summary>
        public const string GuildWarNew_Fort_4220 = "c4220";
        /// <summary>
        /// 战斗状态推送
        /// </summary>
        public const string GuildWarNew_FightStatus_4221 = "c4221";

        /// <summary>
        /// 获取战报
        /// </summary>
        public const string GuildWarNew_Log_4222 = "c4222";

        /// <summary>
        /// 成员更换据点
        /// </summary>
        public const string GuildWarNew_IChangeFort_4223 = "c4223";

        /// <summary>
        /// 会长更换据点
        /// </summary>
        public const string GuildWarNew_LeaderChangeFort_4224 = "c4224";

        /// <summary>
        /// 选择Boss
        /// </summary>
        public const string GuildWarNew_SelectBoss_4225 = "c4225";

        /// <summary>
        /// 申请跨服
        /// </summary>
        public const string GuildWarNew_SignUp_4226 = "c4226";

        /// <summary>
        /// 取消跨服
        /// </summary>
        public const string GuildWarNew_CancelSignUp_4227 = "c4227";

        /// <summary>
        /// 进入战斗场景
        /// </summary>
        public const string GuildWarNew_Enter_4228 = "c4228";
        #endregion

        #region 公会红包精简feature1685
        /// <summary>
        /// 公会红包添加推送
        /// </summary>
        public const string GuildRed_Add_Push_2225 = "c2225";

        /// <summary>
        /// 公会领取鼓舞奖励推送
        /// </summary>
        public const string GuildRed_Get_Push_2226 = "c2226";

        /// <summary>
        /// 公会红包列表
        /// </summary>
        public const string GuildRed_GetList_4229 = "c4229";

        /// <summary>
        /// 公会红包详情
        /// </summary>
        public const string GuildRed_GetInfo_4230 = "c4230";

        /// <summary>
        /// 公会红包领取鼓舞日志
        /// </summary>
        public const string GuildRed_GetLog_4231 = "c4231";

        /// <summary>
        /// 公会红包领取鼓舞奖励
        /// </summary>
        public const string GuildRed_GetAward_4232 = "c4232";

        /// <summary>
        /// 公会红包领取鼓舞排行榜
        /// </summary>
        public const string GuildRed_GetRankList_4233 = "c4233";

        /// <summary>
        /// 公会红包验证
        /// </summary>
        public const string GuildRed_BuyVerify_4236 = "c4236";
        /// <summary>
        /// 公会HPBoss助威奖励日志
        /// </summary>
        public const string Guild_Boss_BuffLog_4237 = "c4237";
        #endregion

        #region 英雄升灵兽升级
        /// <summary>
        /// 英雄一键加满
        /// </summary>
        public const string Hero_OneClickLevelUp_4234 = "c4234";

        /// <summary>
        /// 灵兽一键加满
        /// </summary>
        public const string NewPet_OneClickLevelUp_4235 = "c4235";
        #endregion

        #region 公会图标增加图标和头像框
        /// <summary>
        /// 请求公会图标列表
        /// </summary>
        public const string Guild_RequestIconInfo_4246 = "c4246";
        #endregion

        #region 扫荡
        /// <summary>
        /// 梦境副本(远古战场和武道会)扫荡
        /// </summary>
        public const string DreamLand_ReqMoppingUp_4247 = "c4247";
        #endregion

        #region 元素黄金审定（客户端缩写为AW）supersummits1854
        /// <summary>
        /// 元素个人伤害值推送
        /// </summary>
        public const string AncientWars_HurtPush_2227 = "c2227";

        /// <summary>
        /// 元素图腾推送推送
        /// </summary>
        public const string AncientWars_TotemsPush_2228 = "c2228";

        /// <summary>
        /// 元素初始化信息请求
        /// </summary>
        public const string AncientWars_InitInfo_4238 = "c4238";

        /// <summary>
        /// 元素首次报名请求
        /// </summary>
        public const string AncientWars_Sign_4239 = "c4239";

        /// <summary>
        /// 元素战斗请求
        /// </summary>
        public const string AncientWars_Fight_4240 = "c4240";

        /// <summary>
        /// 元素领取奖励请求
        /// </summary>
        public const string AncientWars_GetAward_4241 = "c4241";

        /// <summary>
        /// 元素寻找矿点请求
        /// </summary>
        public const string AncientWars_SeekMine_4242 = "c4242";

        /// <summary>
        /// 元素点亮图腾请求
        /// </summary>
        public const string AncientWars_LightTotems_4243 = "c4243";

        /// <summary>
        /// 元素战报请求
        /// </summary>
        public const string AncientWars_Log_4244 = "c4244";

        /// <summary>
        /// 元素排行榜请求
        /// </summary>
        public const string AncientWars_Rank_4245 = "c4245";
        #endregion
        #region 好友组队(友情小队客户端缩写为FT)

        /// <summary>
        /// 好友发邀请推送
        /// </summary>
        public const string FriendTeam_InvitePush_2229 = "c2229";

        /// <summary>
        /// 好友加入队伍推送
        /// </summary>
        public const string FriendTeam_JoinTeamPush_2230 = "c2230";

        /// <summary>
        /// 好友一般消息推送
        /// </summary>
        public const string FriendTeam_TeamMsgChangePush_2231 = "c2231";

        /// <summary>
        /// 好友个人积分推送
        /// </summary>
        public const string FriendTeam_FriendChangePush_2235 = "c2235";

        /// <summary>
        /// 友情小队积分推送
        /// </summary>
        public const string FriendTeam_TaskLivenessChangePush_2236 = "c2236";

        /// <summary>
        /// 公会成员申请推送
        /// </summary>
        public const string FriendTeam_ApplyPush_2240 = "c2240";

        /// <summary>
        /// 加入友情小队
        /// </summary>
        public const string FriendTeam_TeamOp_4249 = "c4249";

        /// <summary>
        /// 邀请好友
        /// </summary>
        public const string FriendTeam_InvateFriend_4250 = "c4250";

        /// <summary>
        /// 接受/拒绝
        /// </summary>
        public const string FriendTeam_Accept_4251 = "c4251";

        /// <summary>
        /// 队长请求
        /// </summary>
        public const string FriendTeam_LeaderOp_4253 = "c4253";

        /// <summary>
        /// 退出
        /// </summary>
        public const string FriendTeam_Quit_4254 = "c4254";

        /// <summary>
        /// 请求好友邀请列表
        /// </summary>
        public const string FriendTeam_InvatationList_4255 = "c4255";

        /// <summary>
        /// 请求队伍数据
        /// </summary>
        public const string FriendTeam_TeamData_4256 = "c4256";

        /// <summary>
        /// 请求领取活跃度奖励
        /// </summary>
        public const string FriendTeam_GetLivenessAward_4263 = "c4263";

        /// <summary>
        ///  请求加入友情小队的队伍列表
        /// </summary>
        public const string FriendTeam_GetAddTeamList_4297 = "c4297";

        /// <summary>
        /// 请求加入申请列表
        /// </summary>
        public const string FriendTeam_GetApplyList_4298 = "c4298";

        /// <summary>
        /// 申请加入友情小队
        /// </summary>
        public const string FriendTeam_ApplyTeam_4299 = "c4299";

        /// <summary>
        /// 处理加入申请
        /// </summary>
        public const string FriendTeam_HandleApply_4300 = "c4300";
        #endregion
        #region 友情小队-组队梦境(远景副本组队，客户端缩写为VDT)

        /// <summary>
        /// 副本挑战
        /// </summary>
        public const string VirtualDreamlandTeam_Fight_4306 = "c4306";

        /// <summary>
        /// 本周BOSS设置
        /// </summary>
        public const string VirtualDreamlandTeam_SetBoss_4307 = "c4307";

        /// <summary>
        /// 梦幻副本组队数据
        /// </summary>
        public const string VirtualDreamlandTeam_GetInfo_4308 = "c4308";

        /// <summary>
        /// BOSS列表
        /// </summary>
        public const string VirtualDreamlandTeam_GetBossList_4309 = "c4309";

        /// <summary>
        /// 队员更改BOSS选择推送
        /// </summary>
        public const string VirtualDreamlandTeam_BossPush_2241 = "c2241";
        #endregion

        #region 群雄军演改版队伍数据（客户端缩写为NT）
        /// <summary>
        /// 更新防守顺序推送
        /// </summary>
        public const string NewTeamArena_DefendOrderPush_2232 = "c2232";

        /// <summary>
        /// 积分变化推送
        /// </summary>
        public const string NewTeamArena_ScoreChangePush_2233 = "c2233";

        /// <summary>
        /// 报名状态推送
        /// </summary>
        public const string NewTeamArena_SignPush_2234 = "c2234";

        /// <summary>
        /// 请求队伍数据
        /// </summary>
        public const string NewTeamArena_Data_4252 = "c4252";

        /// <summary>
        /// 副本挑战
        /// </summary>
        public const string NewTeamArena_Fight_4257 = "c4257";

        /// <summary>
        /// 对手列表
        /// </summary>
        public const string NewTeamArena_FightList_4258 = "c4258";

        /// <summary>
        /// 报名
        /// </summary>
        public const string NewTeamArena_Sign_4259 = "c4259";

        /// <summary>
        /// 防守顺序
        /// </summary>
        public const string NewTeamArena_DefendOrder_4260 = "c4260";

        /// <summary>
        /// 挑战记录
        /// </summary>
        public const string NewTeamArena_Record_4261 = "c4261";
        #endregion

        #region 洞天福地改版提审家具数据（客户端缩写为H）

        /// <summary>
        /// 获取家具推送
        /// </summary>
        public const string House_Getfurniture_2237 = "c2237";

        /// <summary>
        /// 删除家具推送
        /// </summary>
        public const string House_Deletefurniture_2238 = "c2238";

        /// <summary>
        /// 获取家具列表和建筑列表
        /// </summary>
        public const string House_InitInfo_4264 = "c4264";

        /// <summary>
        /// 领取时运奖励
        /// </summary>
        public const string House_GetAward_4265 = "c4265";

        /// <summary>
        /// 佩戴当前事件英雄
        /// </summary>
        public const string House_SetHero_4266 = "c4266";

        /// <summary>
        /// 放置家具
        /// </summary>
        public const string House_Setfurniture_4267 = "c4267";

        /// <summary>
        /// 提升家具等级
        /// </summary>
        public const string House_LevelUpFurniture_4268 = "c4268";

        /// <summary>
        /// 提升家具位面
        /// </summary>
        public const string House_BreakFurniture_4269 = "c4269";

        /// <summary>
        /// 家具上锁
        /// </summary>
        public const string House_LockFurniture_4270 = "c4270";

        /// <summary>
        /// 家具下架
        /// </summary>
        public const string House_FallbackFurniture_4271 = "c4271";
        /// <summary>
        /// 改名字
        /// </summary>
        public const string House_ChangeName_4389 = "c4389";
        #endregion

        #region 虚幻矿场
        /// <summary>
        /// 矿点防守队伍更改消息推送
        /// </summary>
        public const string TaixuMirage_Mine_Push_2239 = "c2239";

        /// <summary>
        /// 虚幻矿场初始化矿点数据
        /// </summary>
        public const string TaixuMirage_Mine_Data_4274 = "c4274";

        /// <summary>
        /// 虚幻矿场发起抢夺战斗
        /// </summary>
        public const string TaixuMirage_Mine_Fight_4275 = "c4275";

        /// <summary>
        /// 虚幻矿场抢夺对手列表
        /// </summary>
        public const string TaixuMirage_Mine_FightList_4276 = "c4276";

        /// <summary>
        /// 虚幻矿场保存矿点防守信息
        /// </summary>
        public const string TaixuMirage_Mine_SaveList_4277 = "c4277";

        /// <summary>
        /// 虚幻矿场抢夺记录
        /// </summary>
        public const string TaixuMirage_Mine_RecordList_4278 = "c4278";

        /// <summary>
        /// 虚幻矿场申请领取矿点产出（第二波后的产出领取，自动领取）
        /// </summary>
        public const string TaixuMirage_Mine_GetOutput_4279 = "c4279";

        /// <summary>
        /// 虚幻矿场请求支援信息
        /// </summary>
        public const string TaixuMirage_Mine_SendHelpInfo_4280 = "c4280";
        #endregion

        #region 人物之路 4301
        /// <summary>
        /// 获取人物之路信息
        /// </summary>
        public const string HeroPathPVE_InitInfo_4301 = "c4301";

        /// <summary>
        /// 发送节点事件
        /// </summary>
        public const string HeroPathPVE_NodeEvent_4302 = "c4302";

        /// <summary>
        /// 选择续航buff
        /// </summary>
        public const string HeroPathPVE_ChooseBuff_4305 = "c4305";

        /// <summary>
        /// 挑战副本
        /// </summary>
        public const string HeroPathPVE_Fight_4310 = "c4310";
        #endregion

        #region 英雄排行点赞 4310
        /// <summary>
        /// 点赞别的玩家
        /// </summary>
        public const string Hero_ReqLikeHero_4311 = "c4311";
        #endregion

        #region 公会战 4311
        /// <summary>
        /// 点赞别的玩家
        /// </summary>
        public const string GuildWarNew_AttackRank_4312 = "c4312";
        #endregion
        #region 神阵 - 购买神阵商店物品 4313

        /// <summary>
        /// 购买神阵商店物品
        /// </summary>
        public const string Arena_Buy_Shop_Items_4313 = "c4313";

        #endregion

        #region 单人试炼(客户端缩写为Lab) 4315
        /// <summary>
        /// 开始挑战 - 4315
        /// </summary>
        public const string Lab_Req_Start_List_4315 = "c4315";
        #endregion

        #region 群雄逐鹿(客户端缩写为Throne) 4316
        /// <summary>
        /// 初始化群雄逐鹿数据 - 4316
        /// </summary>
        public const string Throne_Req_InitInfo_4316 = "c4316";
        /// <summary>
        /// 跨服冠军列表 - 4317
        /// </summary>
        public const string Throne_Req_ServerList_4317 = "c4317";
        /// <summary>
        /// 抽签分区 - 4318
        /// </summary>
        public const string Throne_Req_DrawArea_4318 = "c4318";
        /// <summary>
        /// 查看战报 - 4319
        /// </summary>
        public const string Throne_Req_FightLog_4319 = "c4319";
        /// <summary>
        /// 群雄逐鹿日志 - 4320
        /// </summary>
        public const string Throne_Req_ThroneLog_4320 = "c4320";
        /// <summary>
        /// 群雄争霸历史直接进入到查看阵型的步骤 - 4321
        /// </summary>
        public const string Throne_Req_ThroneHistory_4321 = "c4321";
        /// <summary>
        /// 战斗 - 4322
        /// </summary>
        public const string Throne_Req_fight_4322 = "c4322";
        /// <summary>
        /// 点赞 - 4323
        /// </summary>
        public const string Throne_Req_Like_4323 = "c4323";
        /// <summary>
        /// 保存阵容 - 4324
        /// </summary>
        public const string Throne_Req_SaveFormation_4324 = "c4324";
        /// <summary>
        /// 重置挑战cd - 4335
        /// </summary>
        public const string Throne_Req_RefreshCd_4335 = "c4335";
        /// <summary>
        /// 请求匹配阵容 - 4446
        /// </summary>
        public const string Throne_Req_Match_4446 = "c4446";
        /// <summary>
        /// 查看战况战报 - 4447
        /// </summary>
        public const string Throne_Req_FightLogSelf_4447 = "c4447";
        /// <summary>
        /// 排名变化推送 - 2253
        /// </summary>
        public const string Throne_Push_RankChange_2253 = "c2253";
        #endregion
        #region 揭竿而起(客户端缩写为Throne1) 4317

        /// <summary>
        /// 初始化揭竿而起数据 - 4325
        /// </summary>
        public const string Throne2_Req_InitInfo_4325 = "c4325";
        /// <summary>
        /// 跨服冠军列表 - 4326
        /// </summary>
        public const string Throne2_Req_ServerList_4326 = "c4326";
        /// <summary>
        /// 抽签分区 - 4327
        /// </summary>
        public const string Throne2_Req_DrawArea_4327 = "c4327";
        /// <summary>
        /// 查看战报 - 4328
        /// </summary>
        public const string Throne2_Req_FightLog_4328 = "c4328";
        /// <summary>
        /// 群雄逐鹿日志 - 4329
        /// </summary>
        public const string Throne2_Req_ThroneLog_4329 = "c4329";
        /// <summary>
        /// 群雄争霸历史直接进入到查看阵型的步骤 - 4330
        /// </summary>
        public const string Throne2_Req_ThroneHistory_4330 = "c4330";
        /// <summary>
        /// 战斗 - 4331
        /// </summary>
        public const string Throne2_Req_fight_4331 = "c4331";
        /// <summary>
        /// 点赞 - 4332
        /// </summary>
        public const string Throne2_Req_Like_4332 = "c4332";
        /// <summary>
        /// 保存阵容 - 4333
        /// </summary>
        public const string Throne2_Req_SaveFormation_4333 = "c4333";
        /// <summary>
        /// 重置挑战cd - 4334
        /// </summary>
        public const string Throne2_Req_RefreshCd_4334 = "c4334";
        /// <summary>
        /// 请求匹配阵容 - 4450
        /// </summary>
        public const string Throne2_Req_Match_4450 = "c4450";
        /// <summary>
        /// 查看战况战报 - 4451
        /// </summary>
        public const string Throne2_Req_FightLogSelf_4451 = "c4451";
        /// <summary>
        /// 排名变化推送 - 2255
        /// </summary>
        public const string Throne2_Push_RankChange_2255 = "c2255";

        #endregion
        #region 仙师研习加成(重构6.9增加修仙测試 4336)

        /// <summary>
        /// 获取研习信息
        /// </summary>
        public const string ResearchExtend_GetInfo_4336 = "c4336";

        /// <summary>
        /// 激活研习
        /// </summary>
        public const string ResearchExtend_Research_4337 = "c4337";

        /// <summary>
        /// 重置图鉴
        /// </summary>
        public const string ResearchExtend_Reset_4338 = "c4338";

        #endregion

        #region 隐藏英雄详情
        /// <summary>
        /// 隐藏英雄详情页按钮
        /// </summary>
        public const string User_Set_HideHeroDetail_4339 = "c4339";
        /// <summary>
        /// 隐藏洞天福地家具详情页按钮
        /// </summary>
        public const string User_Set_HideHouseDetail_4373 = "c4373";
        #endregion

        #region 英雄仙侣新
        /// <summary>
        /// 获取英雄仙侣信息
        /// </summary>
        public const string HeroFetter_GetInfo_4359 = "c4359";
        /// <summary>
        /// Codes starting at 2 are grouped with the pushes elsewhere in this class, such as 2215
        /// and 2222. Other features add this one beside their 43xx requests.
        /// </summary>
        public const string HeroFetter_AddInfo_2246 = "c2246";
        /// <summary>
        /// 激活英雄仙侣
        /// </summary>
        public const string HeroFetter_SetActiveInfo_4360 = "c4360";

        /// <summary>
        /// 解除英雄仙侣
        /// </summary>
        public const string HeroFetter_SetInactiveInfo_4361 = "c4361";
        #endregion

        #region 符灵
        /// <summary>
        /// 获取符灵信息
        /// </summary>
        public const string Faeries_GetInfo_4351 = "c4351";

        /// <summary>
        /// 提升符灵等级
        /// </summary>
        public const string Faeries_LvUp_4352 = "c4352";

        /// <summary>
        /// 突破符灵
        /// </summary>
        public const string Faeries_Breach_4353 = "c4353";

        /// <summary>
        /// 启灵
        /// </summary>
        public const string Faeries_Black_4354 = "c4354";

        /// <summary>
        /// 符灵分解
        /// </summary>
        public const string Faeries_Decompose_4355 = "c4355";

        /// <summary>
        /// 符灵锁定
        /// </summary>
        public const string Faeries_Lock_4356 = "c4356";

        /// <summary>
        /// 符灵穿戴
        /// </summary>
        public const string Faeries_Wear_4357 = "c4357";

        /// <summary>
        /// 符灵取下
        /// </summary>
        public const string Faeries_Put_4358 = "c4358";

        /// <summary>
        /// 符灵查看图鉴
        /// </summary>
        public const string Faeries_Illustrated_4372 = "c4372";
        /// <summary>
        /// This push pair, 2244 and 2245, mirrors the add and remove pushes of other features, such
        /// as 2222/2223 for skins.
        /// </summary>
        public const string Faeries_AddPush_2244 = "c2244";
        public const string Faeries_RemovePush_2245 = "c2245";
        #endregion

        #region 家园农场
        /// <summary>
        /// 仙园合成
        /// </summary>
        public const string House_MergeUpFurniture_4350 = "c4350";

        /// <summary>
        /// 设置家园农场种子
        /// </summary>
        public const string HomeworldFarm_Set_Seed_4362 = "c4362";

        /// <summary>
        /// 一键收获家园农场
        /// </summary>
        public const string HomeworldFarm_Get_Seed_4363 = "c4363";

        /// <summary>
        /// 一键铲除家园农场
        /// </summary>
        public const string HomeworldFarm_Out_4364 = "c4364";

        /// <summary>
        /// 一键浇灌家园农场
        /// </summary>
        public const string HomeworldFarm_Feed_Sedd_4365 = "c4365";

        /// <summary>
        /// 友人好感度
        /// </summary>
        public const string HomeworldFarm_Good_4366 = "c4366";

        /// <summary>
        /// 家园农场查看其他人信息
        /// </summary>
        public const string HomeworldFarm_Req_OtherPlayerInfo_4367 = "c4367";

        /// <summary>
        /// 家园农场查看自己信息
        /// </summary>
        public const string HomeworldFarm_Req_SelfInitInfo_4368 = "c4368";

        /// <summary>
        /// 家园农场进入
        /// </summary>
        public const string HomeworldFarm_Set_FearyShow_4370 = "c4370";

        /// <summary>
        /// 家园农场商店购买
        /// </summary>
        public const string HomeworldFarm_ReqShopBuy_4371 = "c4371";

        #endregion

        #region 妖兽入侵
        /// <summary>
        /// 推送忽略血量玩家
        /// </summary>
        public const string MonsterIntrude_Push_Message_2251 = "c2251";

        /// <summary>
        /// 推送结束，刷新Boss
        /// </summary>
        public const string MonsterIntrude_Push_MonsterKilled_2259 = "c2259";

        /// <summary>
        /// 妖兽入侵 初始化数据
        /// </summary>
        public const string MonsterIntrude_Req_Init_4391 = "c4391";

        /// <summary>
        /// 妖兽入侵 寻找玩家
        /// </summary>
        public const string MonsterIntrude_Req_Find_4390 = "c4390";

        /// <summary>
        /// 妖兽入侵 挑战玩家
        /// </summary>
        public const string MonsterIntrude_Req_Fight_4392 = "c4392";

        /// <summary>
        /// 妖兽入侵 挑战BOSS
        /// </summary>
        public const string MonsterIntrude_Req_FightWorldBoss_4393 = "c4393";

        /// <summary>
        /// 妖兽入侵 排行榜
        /// </summary>
        public const string MonsterIntrude_Req_RankList_4394 = "c4394";

        /// <summary>
        /// 获取自己的妖兽圈排名
        /// </summary>
        public const string MonsterIntrude_Req_GetSelf_4395 = "c4395";
        #endregion

        #region 天衍虚境 4375
        /// <summary>
        /// 初始化天衍虚境数据
        /// </summary>
        public const string Gear_InitInfo_4385 = "c4385";

        /// <summary>
        /// 天衍虚境 申请开始组队
        /// </summary>
        public const string Gear_CreateRoom_4375 = "c4375";

        /// <summary>
        /// 天衍虚境 在房间中，阵位点击区域
        /// </summary>
        public const string Gear_PutRoom_4376 = "c4376";

        /// <summary>
        /// 天衍虚境 申请加入
        /// </summary>
        public const string Gear_ApplyRoom_4377 = "c4377";

        /// <summary>
        /// 天衍虚境 创建者同意
        /// </summary>
        public const string Gear_AcceptRoom_4378 = "c4378";

        /// <summary>
        /// 天衍虚境 主界面等待状态
        /// </summary>
        public const string Gear_GetRoom_4379 = "c4379";

        /// <summary>
        /// 天衍虚境 刷新房间列表
        /// </summary>
        public const string Gear_GetApplyList_4380 = "c4380";

        /// <summary>
        /// 天衍虚境 保存战斗模式
        /// </summary>
        public const string Gear_SaveFight_4381 = "c4381";

        /// <summary>
        /// 天衍虚境 保存队伍
        /// </summary>
        public const string Gear_SaveTeam_4382 = "c4382";

        /// <summary>
        /// 天衍虚境 保存道具
        /// </summary>
        public const string Gear_SaveKits_4383 = "c4383";

        /// <summary>
        /// 天衍虚境 获取战斗模式
        /// </summary>
        public const string Gear_GetFight_4384 = "c4384";

        /// <summary>
        /// 天衍虚境 开始战斗
        /// </summary>
        public const string Gear_StartGame_4386 = "c4386";

        /// <summary>
        /// 天衍虚境 战斗 选择难度
        /// </summary>
        public const string Gear_SelectDifficult_4388 = "c4388";

        /// <summary>
        /// 天衍虚境 保存历史积分
        /// </summary>
        public const string Gear_SaveScore_4396 = "c4396";

        /// <summary>
        /// 天衍虚境推送
        /// </summary>
        public const string Gear_AddRoom_Push_2247 = "c2247";

        /// <summary>
        /// 天衍虚境推送 动态修改阵容rev
        /// </summary>
        public const string Gear_PutRoom_Push_2248 = "c2248";

        /// <summary>
        /// 天衍虚境推送 动态修改阵容pve
        /// </summary>
        public const string Gear_SaveFight_Push_2249 = "c2249";

        /// <summary>
        /// 天衍虚境推送 申请列表提示
        /// </summary>
        public const string Gear_ApplyRoom_Push_2250 = "c2250";

        /// <summary>
        /// 天衍虚境离开创建队伍房间
        /// </summary>
        public const string Gear_OutRoom_4418 = "c4418";
        #endregion

        #region 智能分享
        /// <summary>
        /// 保存战斗
        /// </summary>
        public const string Gear_SaveShared_4481 = "c4481";

        /// <summary>
        /// 获取战斗
        /// </summary>
        public const string Gear_GetShared_4482 = "c4482";

        /// <summary>
        /// 删除战斗
        /// </summary>
        public const string Gear_DeleteShared_4483 = "c4483";
        #endregion

        #region 玩法管家
        /// <summary>
        /// 玩法管家主界面可提醒的活动
        /// </summary>
        public const string QuickButler_Get_4397 = "c4397";

        /// <summary>
        /// 玩法管家各个玩法活动数据
        /// </summary>
        public const string QuickButler_Get_4399 = "c4399";
        #endregion

        #region 六王争霸(6.9新增) - 4400
        /// <summary>
        /// 初始化六王争霸数据 - 4400
        /// </summary>
        public const string SixThrone_Req_InitInfo_4400 = "c4400";

        /// <summary>
        /// 跨服冠军列表 - 4401
        /// </summary>
        public const string SixThrone_Req_ServerList_4401 = "c4401";

        /// <summary>
        /// 抽签分区 - 4402
        /// </summary>
        public const string SixThrone_Req_DrawArea_4402 = "c4402";

        /// <summary>
        /// 查看战报 - 4403
        /// </summary>
        public const string SixThrone_Req_FightLog_4403 = "c4403";

        /// <summary>
        /// 六王争霸日志 - 4404
        /// </summary>
        public const string SixThrone_Req_ThroneLog_4404 = "c4404";

        /// <summary>
        /// 六王争霸历史 - 4405
        /// </summary>
        public const string SixThrone_Req_ThroneHistory_4405 = "c4405";

        /// <summary>
        /// 战斗 - 4406
        /// </summary>
        public const string SixThrone_Req_fight_4406 = "c4406";

        /// <summary>
        /// 点赞 - 4407
        /// </summary>
        public const string SixThrone_Req_Like_4407 = "c4407";

        /// <summary>
        /// 重置挑战CD - 4408
        /// </summary>
        public const string SixThrone_Req_RefreshCd_4408 = "c4408";

        /// <summary>
        /// 查看冠军战斗力 - 4425
        /// </summary>
        public const string SixThrone_Req_ChampoionTime_4425 = "c4425";
        /// <summary>
        /// 请求匹配阵容 - 4452
        /// </summary>
        public const string SixThrone_Req_Match_4452 = "c4452";
        /// <summary>
        /// 查看战况战报 - 4453
        /// </summary>
        public const string SixThrone_Req_FightLogSelf_4453 = "c4453";
        /// <summary>
        /// 排名变化推送 - 2256
        /// </summary>
        public const string SixThrone_Push_RankChange_2256 = "c2256";
        #endregion

        #region 揭竿而起(6.9为竞技新增，客户端缩写为SixThrone2) 4409
        /// <summary>
        /// 初始化六王争霸数据 - 4409
        /// </summary>
        public const string SixThrone2_Req_InitInfo_4409 = "c4409";

        /// <summary>
        /// 跨服冠军列表 - 4410
        /// </summary>
        public const string SixThrone2_Req_ServerList_4410 = "c4410";
        /// <summary>
        /// 抽签分区 - 4411
        /// </summary>
        public const string SixThrone2_Req_DrawArea_4411 = "c4411";

        /// <summary>
        /// 查看战报 - 4412
        /// </summary>
        public const string SixThrone2_Req_FightLog_4412 = "c4412";

        /// <summary>
        /// 六王争霸日志 - 4413
        /// </summary>
        public const string SixThrone2_Req_ThroneLog_4413 = "c4413";
        /// <summary>
        /// 六王争霸历史 - 4414
        /// </summary>
        public const string SixThrone2_Req_ThroneHistory_4414 = "c4414";
        /// <summary>
        /// 战斗 - 4415
        /// </summary>
        public const string SixThrone2_Req_fight_4415 = "c4415";
        /// <summary>
        /// 点赞 - 4416
        /// </summary>
        public const string SixThrone2_Req_Like_4416 = "c4416";

        /// <summary>
        /// 重置挑战CD - 4417
        /// </summary>
        public const string SixThrone2_Req_RefreshCd_4417 = "c4417";
        /// <summary>
        /// 请求匹配阵容 - 4448
        /// </summary>
        public const string SixThrone2_Req_Match_4448 = "c4448";
        /// <summary>
        /// 查看战况战报 - 4449
        /// </summary>
        public const string SixThrone2_Req_FightLogSelf_4449 = "c4449";
        /// <summary>
        /// 排名变化推送 - 2254
        /// </summary>
        public const string SixThrone2_Push_RankChange_2254 = "c2254";
        #endregion

        #region （怪异残篇（客户端缩写为NMA） - 4419
        /// <summary>
        /// 怪异残篇初始化信息 - 4419
        /// </summary>
        public const string NewMysteryAppend_Req_InitInfo_4419 = "c4419";

        /// <summary>
        /// 怪异残篇结束冒险 - 4427
        /// </summary>
        public const string NewMysteryAppend_Req_Stop_4427 = "c4427";
        /// <summary>
        /// 怪异残篇战斗 - 4421
        /// </summary>
        public const string NewMysteryAppend_Req_Fight_4421 = "c4421";

        /// <summary>
        /// 怪异残篇放牌 - 4420
        /// </summary>
        public const string NewMysteryAppend_Req_SetCard_4420 = "c4420";

        /// <summary>
        /// 怪异残篇拆牌 - 4424
        /// </summary>
        public const string NewMysteryAppend_Req_BreakCard_4424 = "c4424";

        /// <summary>
        /// 怪异残篇手动刷牌 - 4422
        /// </summary>
        public const string NewMysteryAppend_Req_RefreshCard_4422 = "c4422";
        /// <summary>
        /// 拿取卡牌 - 4426
        /// </summary>
        public const string NewMysteryAppend_Req_GetCard_4426 = "c4426";
        /// <summary>
        /// 怪异残篇禁止牌 - 4423
        /// </summary>
        public const string NewMysteryAppend_Req_BanHero_4423 = "c4423";
        /// <summary>
        /// 手动刷牌消耗积分 - 4454
        /// </summary>
        public const string NewMysteryAppend_Req_Get_4454 = "c4454";
        #endregion

        #region 玩家日志相关（客户端缩写为PlayerLog） - 4443
        /// <summary>
        /// 玩家日志初始化信息 - 4443
        /// </summary>
        public const string PlayerLog_Req_Init_4443 = "c4443";

        /// <summary>
        /// 玩家日志领取完成进度奖励 - 4444
        /// </summary>
        public const string PlayerLog_Req_GetAward_4444 = "c4444";

        /// <summary>
        /// 玩家日志设置 - 4445
        /// </summary>
        public const string PlayerLog_Req_Setting_4444 = "c4445";
        #endregion

        #region 灵兽皮肤重构  6.9

        /// <summary>
        /// 获取灵兽皮肤列表 4458
        /// </summary>
        public const string PetNew_Skin_GetList_4458 = "c4458";

        /// <summary>
        /// 灵兽皮肤升级 4459
        /// </summary>
        public const string PetNew_Skin_Up_4459 = "c4459";

        /// <summary>
        /// 灵兽皮肤穿戴 4460
        /// </summary>
        public const string PetNew_Skin_Wear_4460 = "c4460";

        /// <summary>
        /// 灵兽皮肤下阵 4461
        /// </summary>
        public const string PetNew_Skin_Down_4461 = "c4461";

        /// <summary>
        /// 灵兽皮肤上锁 4462
        /// </summary>
        public const string PetNew_Skin_Lock_4462 = "c4462";

        /// <summary>
        /// 灵兽皮肤图鉴 4463
        /// </summary>
        public const string PetNew_Skin_Book_4463 = "c4463";
        /// <summary>
        /// 灵兽皮肤添加推送 2257
        /// </summary>
        public const string PetNew_Skin_Add_Push_2257 = "c2257";

        /// <summary>
        /// 灵兽皮肤删除推送 2258
        /// </summary>
        public const string PetNew_Skin_Remove_Push_2258 = "c2258";
        #endregion

        #region 四象幻境（客户端缩写为ImmortalArray） - 4464
        /// <summary>
        /// 四象幻境初始化信息 - 4464
        /// </summary>
        public const string ImmortalArray_Req_Init_4464 = "c4464";

        /// <summary>
        /// 四象幻境区域 - 4465
        /// </summary>
        public const string ImmortalArray_Req_GetAreaInfo_4465 = "c4465";

        /// <summary>
        /// 四象幻境保存阵容 - 4466
        /// </summary>
        public const string ImmortalArray_Req_SaveFormation_4466 = "c4466";

        /// <summary>
        /// 四象幻境报名 - 4467
        /// </summary>
        public const string ImmortalArray_Req_SignUp_4467 = "c4467";

        /// <summary>
        /// 四象幻境报名 - 4468
        /// </summary>
        public const string ImmortalArray_Req_EnterFight_4468 = "c4468";

        /// <summary>
        /// 四象幻境战斗日志 - 4469
        /// </summary>
        public const string ImmortalArray_Req_FightLog_4469 = "c4469";

        /// <summary>
        /// 四象幻境支持日志 - 4470
        /// </summary>
        public const string ImmortalArray_Req_SupportLog_4470 = "c4470";

        /// <summary>
        /// 四象幻境支持 - 4471
        /// </summary>
        public const string ImmortalArray_Req_Support_4471 = "c4471";

        /// <summary>
        /// 赛区玩家信息 - 4472
        /// </summary>
        public const string ImmortalArray_Req_SupportInfo_4472 = "c4472";

        /// <summary>
        /// 神器精粹 - 4473
        /// </summary>
        public const string Artifact_Enhance_4473 = "c4473";

        /// <summary>
        /// 神器精粹修改推送 - 4474
        /// </summary>
        public const string Artifact_Enhance_Change_4474 = "c4474";

        /// <summary>
        /// 获取名称信息 - 4475
        /// </summary>
        public const string User_Get_NickName_4475 = "c4475";
        #endregion

        #region 协战推送
        /// <summary>
        /// 协战推送
        /// </summary>
        public const string HeroLegend_Push_HelpSuccess = "c2261";
        #endregion

        #region 英雄传说(客户端缩写为HeroLegend) - 4455
        /// <summary>
        /// 英雄传说初始化信息 - 4455
        /// </summary>
        public const string HeroLegend_Req_Init_Info_4455 = "c4455";

        /// <summary>
        /// 英雄传说进入战斗 - 4456
        /// </summary>
        public const string HeroLegend_Req_EnterFihgt_4456 = "c4456";

        /// <summary>
        /// 高天复仇 - 4457
        /// </summary>
        public const string HeroLegend_Req_Revive_4457 = "c4457";

        /// <summary>
        /// 购买物品 - 4490
        /// </summary>
        public const string HeroLegend_Req_BuyItems_4490 = "c4490";

        /// <summary>
        /// 结束商店 - 4491
        /// </summary>
        public const string HeroLegend_Req_CloseShop_4491 = "c4491";

        /// <summary>
        /// 选择英雄 - 4492
        /// </summary>
        public const string HeroLegend_Req_ChooseAddHero_4492 = "c4492";

        /// <summary>
        /// 请求随机英雄 - 4493
        /// </summary>
        public const string HeroLegend_Req_GetAddHeroList_4493 = "c4493";

        /// <summary>
        /// 领取英雄奖励 - 4497
        /// </summary>
        public const string HeroLegend_Req_GetAddHeroReward_4497 = "c4497";

        /// <summary>
        /// 获取英雄传说历史数据(缓存到第一次打开主界面) - 4494
        /// </summary>
        public const string HeroLegend_Req_History_Revive_4494 = "c4494";

        /// <summary>
        /// 历史打开界面，只缓存不置空 - 4495
        /// </summary>
        public const string HeroLegend_Req_History_Init_4495 = "c4495";
        /// <summary>
        /// 历史进入界面，置空 - 4496
        /// </summary>
        public const string HeroLegend_Req_History_Enter_4496 = "c4496";

        /// <summary>
        /// 刷新商店 - 4504
        /// </summary>
        public const string HeroLegend_Req_Refresh_Shop_4504 = "c4504";
        #endregion

        #region 异界琉璃塔(客户端缩写为OtherWorld) - 4476
        /// <summary>
        /// 战斗的英雄信息推送，出发状态改变后才会推送 - 2260
        /// </summary>
        public const string OtherWorld_Pos_Push_2260 = "c2260";


        /// <summary>
        /// 异界琉璃塔初始化信息 - 4476
        /// </summary>
        public const string OtherWorld_Init_Info_4476 = "c4476";

        /// <summary>
        /// 异界琉璃塔第一次报名 - 4477
        /// </summary>
        public const string OtherWorld_SignUp_4477 = "c4477";

        /// <summary>
        /// 异界琉璃塔移动位置 - 4478
        /// </summary>
        public const string OtherWorld_Move_Pos_4478 = "c4478";

        /// <summary>
        /// 异界琉璃塔确认脚下步骤 - 4479
        /// </summary>
        public const string OtherWorld_Step_Confirm_4479 = "c4479";

        /// <summary>
        /// 异界琉璃塔领取当前分数奖励 - 4480
        /// </summary>
        public const string OtherWorld_Get_Award_4480 = "c4480";

        /// <summary>
        /// 扫荡类玩法已经百分百通过的关卡（目前只有异界琉璃塔）-4485
        /// </summary>
        public const string OtherWorld_Mopup_Pagoda_4485 = "c4485";

        /// <summary>
        /// 获取异界BOSS战斗排行
        /// </summary>
        public const string OtherWorld_Get_BossRank_4488 = "c4488";
        /// <summary>
        /// 异界琉璃塔阵容Tips
        /// </summary>
        public const string OtherWorld_Set_Tips_4502 = "c4502";
        #endregion

        #region 擂台限时商店（保存战力）4498
        /// <summary>
        /// 限时商店购买
        /// </summary>
        public const string DeadlyTrain_OneKey_Buy_4498 = "c4498";
        #endregion

        #region 私人聊天室 4499
        /// <summary>
        /// 私聊初始化信息
        /// </summary>
        public const string PrivateChat_GetInfo_4499 = "c4499";
        /// <summary>
        /// 删除好友私聊
        /// </summary>
        public const string PrivateChat_Delete_4500 = "c4500";
        /// <summary>
        /// 关注角色是否看战力
        /// </summary>
        public const string PrivateChat_SetLook_4501 = "c4501";
        #endregion
        #region 锻造红点礼包  4505
        /// <summary>
        /// 锻造红点礼包检测
        /// </summary>
        public const string PayAward_Check_Coupon_4505 = "c4505";
        #endregion

        #region 宴会活动反映功能4128
        /// <summary>
        /// 英雄宴会功能-请求奖励
        /// </summary>
        public static string Hero_Response_Reward_4128 = "c4128";
        #endregion
    }
}
