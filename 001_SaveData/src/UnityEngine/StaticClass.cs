/*
 * Enums shared by the game data: member positions for level and monster records, plus item, lock,
 * monster and skill codes. Most values are implicit, so their numbers follow declaration order.
 * The monster code enum instead fixes explicit numbers grouped by hundreds per family.
 */
using UnityEngine;
using System;

namespace UnityEngine
{
#region - Enum -

// LevelData
public enum LevelIndex
{
    /// <summary>
    /// Values count up from 0 in declaration order, so level is 0 and rewardClearHardcore is 24.
    /// Inserting or reordering a member shifts every later value.
    /// </summary>
    level,
    bRate,
    background,

    monster1id,
    monster2id,
    monster3id,

    b_blue,
    b_green,
    b_gold,
    b_purple,
    b_white,
    b_red,

    reward1type,
    reward1rate,
    reward1value,
    reward2type,
    reward2rate,
    reward2value,
    reward3type,
    reward3rate,
    reward3value,

    bgm,

    rewardClearNormal,
    rewardClearNightmare,
    rewardClearHardcore,
}

// Monster
public enum MonsterIndex
{
    /// <summary>
    /// Same implicit numbering: id is 0 and lockType is 10.
    /// </summary>
    id,
    name,
    turnCount,
    hp,
    attackType,
    attackDamageBase,
    attackDamageRandom,
    skillType,
    skillRate,
    skillValue,
    lockType,
}

public enum ItemType
{
    None=0,
    gold=1,
    diamond=2,
	heart=3
}

public enum LockType
{
    /// <summary>
    /// Locker is pinned to 0 and the rest follow on, ending with Web1 at 10.
    /// </summary>
    Locker=0,
    Freezer1,
    Freezer2,
    WoodChest1,
    WoodChest2,
    WoodChest3,
    Ice1,
    Ice2,
    Stone1,
    Stone2,
    Web1
}

public enum MonsterCode
{
    None = 0,

    /// <summary>
    /// Codes group monsters by hundreds: 1xx skeletons, 2xx micro monsters, 3xx orcs, 4xx golems,
    /// 5xx spiders.
    /// </summary>
    skeleton_grunt      = 100,  // 骷
    skeleton_archer     = 110,  // 弓
    skeleton_mage       = 120,  // 術
    skeleton_mage_white = 121,  // 術
    skeleton_mage_red   = 122,  // 術
    skeleton_warrior    = 130,  // 刀
    skeleton_king       = 140,  // 王

    micro_dragon        = 200,  // 小龍
    micro_ghost         = 201,  // 小鬼
    micro_mummy         = 202,  // 小法老
    micro_skeleton      = 203,  // 小骷髏
    micro_werewolf      = 204,  // 小狼人
    micro_zombie        = 205,  // 小殭屍
    micro_orc           = 206,  // 小獸
    micro_wizard        = 207,  // 小術
    micro_druid         = 208,  // 小寶
    micro_bat           = 209,  // 小蝙
    micro_demon         = 210,  // 小魔
    micro_knight        = 211,  // 小騎

    orc_warrior         = 330,
    orc_worker          = 331,

    golem_wood          = 401,  // 木
    golem_stone         = 402,  // 石
    golem_ice           = 403,  // 冰
    golem_iron          = 404,  // 金
    golem_fire          = 405,  // 火

    spider              = 501,
}

public enum MonsterCode_Skill
{
    None = 0,
    strikeAttack_random = 1,
    /// <summary>
    /// Shares value 1 with the line above, so both names parse to the same value, and converting 1
    /// back to text may give either name.
    /// </summary>
    StrikeAttack_Random = 1,
    StrikeAttack_Line = 2,
    Earthquake_Line = 3,
    GolemStrike = 4,

    GolemStrike_Stone = 401,
    GolemStrike_Fire = 402,
}

public enum MonsterCode_SkillPattern
{
    None = 0,
    Random = 1,
    Line = 2,
    Square = 3,
}

#endregion

}
