/*
 * Holds zero-based field indexes into comma-separated data records, one group per record kind,
 * plus a few tuning numbers and chart type strings. Callers split a record line and read its
 * fields by these indexes, as DataIcon.SetParam does with the DATA_PARAM group. Each value is a
 * const, so it is compiled into every caller, and changing one shifts the column that all of them
 * read.
 */
using UnityEngine;

public class ParamConst {
	//player
	public const int PLAYER_PARAM_LV		= 0;
	/// <summary>
	/// Player fields occupy columns 0 to 6, so a player record needs seven fields.
	/// </summary>
	public const int PLAYER_PARAM_MAX_HP	= 1;
	public const int PLAYER_PARAM_MAX_MP	= 2;
	public const int PLAYER_PARAM_POWER		= 3;
	public const int PLAYER_PARAM_SPEED		= 4;
	public const int PLAYER_PARAM_LUK		= 5;
	public const int PLAYER_PARAM_NEXT_EXP	= 6;

	//HP自動回復
	public const int HP_RECOVERY_SECONDS	= 60;
	/// <summary>
	/// Paired with HP_RECOVERY_SECONDS above; these two values are amounts, not column indexes.
	/// </summary>
	public const int HP_RECOVERY_NUM		= 20;

	//item
	public const int ITEM_PARAM_ID          = 0;
	/// <summary>
	/// Item records use columns 0 to 4.
	/// </summary>
	public const int ITEM_PARAM_PRICE       = 1;
	public const int ITEM_PARAM_TIME        = 2;
	public const int ITEM_PARAM_NAME        = 3;
	public const int ITEM_PARAM_TEXT        = 4;

	//enemy
	public const int ENEMY_PARAM_NO				= 0;
	/// <summary>
	/// Enemy records run to column 10, eleven fields in all.
	/// </summary>
	public const int ENEMY_PARAM_NAME			= 1;
	public const int ENEMY_PARAM_FILE_NAME		= 2;
	public const int ENEMY_PARAM_SCALE			= 3;
	public const int ENEMY_PARAM_LV				= 4;
	public const int ENEMY_PARAM_MAX_HP			= 5;
	public const int ENEMY_PARAM_POWER			= 6;
	public const int ENEMY_PARAM_GET_MONEY		= 7;
	public const int ENEMY_PARAM_GET_EXP		= 8;
	public const int ENEMY_PARAM_MESSAGE_TYPE	= 9;
	public const int ENEMY_PARAM_QUEST_FLAG		= 10;

	//mission
	public const int MISSION_DATA_PARAM_NO			= 0;
	/// <summary>
	/// Mission records have 20 columns. The five POP_EN entries at 10 to 14 come before the five EN
	/// entries at 15 to 19, so the third of each sits at 12 and at 17.
	/// </summary>
	public const int MISSION_DATA_PARAM_TITLE		= 1;
	public const int MISSION_DATA_PARAM_MISSION_TYPE= 2;
	public const int MISSION_DATA_PARAM_CHARAID		= 3;
	public const int MISSION_DATA_PARAM_LOCATION	= 4;
	public const int MISSION_DATA_PARAM_BG			= 5;
	public const int MISSION_DATA_PARAM_INTRO		= 6;
	public const int MISSION_DATA_PARAM_BGM			= 7;
	public const int MISSION_DATA_PARAM_NUM			= 8;
	public const int MISSION_DATA_PARAM_TYPE_NUM	= 9;
	public const int MISSION_DATA_PARAM_POP_EN_1	= 10;
	public const int MISSION_DATA_PARAM_POP_EN_2	= 11;
	public const int MISSION_DATA_PARAM_POP_EN_3	= 12;
	public const int MISSION_DATA_PARAM_POP_EN_4	= 13;
	public const int MISSION_DATA_PARAM_POP_EN_5	= 14;
	public const int MISSION_DATA_PARAM_EN_1		= 15;
	public const int MISSION_DATA_PARAM_EN_2		= 16;
	public const int MISSION_DATA_PARAM_EN_3		= 17;
	public const int MISSION_DATA_PARAM_EN_4		= 18;
	public const int MISSION_DATA_PARAM_EN_5		= 19;

	//pictureBook
	public const int DATA_PARAM_NO		= 0;
	/// <summary>
	/// Read by DataIcon.SetParam: in a record laid out as id,flag,type,file,name,text,rare, id is
	/// column 0 and rare is column 6, and id and type must parse as integers.
	/// </summary>
	public const int DATA_PARAM_FLAG	= 1;
	public const int DATA_PARAM_TYPE	= 2;
	public const int DATA_PARAM_FILE	= 3;
	public const int DATA_PARAM_NAME	= 4;
	public const int DATA_PARAM_TEXT	= 5;
	public const int DATA_PARAM_RARE	= 6;

	//quest
	public const int QUEST_PARAM_NO           = 0;
	/// <summary>
	/// Quest records use columns 0 to 9.
	/// </summary>
	public const int QUEST_PARAM_TITLE        = 1;
	public const int QUEST_PARAM_REWARD_TEXT  = 2;
	public const int QUEST_PARAM_TARGET       = 3;
	public const int QUEST_PARAM_NUM          = 4;
	public const int QUEST_PARAM_REWARD_TYPE  = 5;
	public const int QUEST_PARAM_REWARD_NUM   = 6;
	public const int QUEST_PARAM_TEXT         = 7;
	public const int QUEST_PARAM_TARGET_TEXT  = 8;
	public const int QUEST_PARAM_HINT         = 9;

	//point
	public const int POINT_PARAM_NO			= 0;
	/// <summary>
	/// Point records use columns 0 to 5. From NAME on, the cheat columns below sit one lower than
	/// the point columns, because cheat records have no POINT field.
	/// </summary>
	public const int POINT_PARAM_BUY		= 1;
	public const int POINT_PARAM_POINT		= 2;
	public const int POINT_PARAM_NAME		= 3;
	public const int POINT_PARAM_MAIN_TEXT	= 4;
	public const int POINT_PARAM_SUB_TEXT	= 5;

	//cheat
	public const int CHEAT_PARAM_NO			= 0;
	public const int CHEAT_PARAM_BUY		= 1;
	public const int CHEAT_PARAM_NAME		= 2;
	public const int CHEAT_PARAM_MAIN_TEXT	= 3;
	public const int CHEAT_PARAM_SUB_TEXT	= 4;

	//chart
	public const int CHART_PARAM_NO		            = 0;
	/// <summary>
	/// Chart records use columns 0 to 5; the three string constants that follow are literal values,
	/// not indexes.
	/// </summary>
	public const int CHART_PARAM_TYPE	            = 1;
	public const int CHART_PARAM_CHAPTER            = 2;
	public const int CHART_PARAM_DATA               = 3;
	public const int CHART_PARAM_TEXT               = 4;
	public const int CHART_PARAM_PICTUREBOOK_FLAG   = 5;
	public const string CHART_TYPE_MISSION          = "mission";
	public const string CHART_TYPE_EVENT            = "event";
	public const string CHART_TYPE_CREDIT           = "credit";

	//message
	public const int MESSAGE_PARAM_NO       = 0;
	/// <summary>
	/// Message records hold five message columns, 1 to 5, between the number at 0 and the note at
	/// 6.
	/// </summary>
	public const int MESSAGE_PARAM_MESSAGE_1= 1;
	public const int MESSAGE_PARAM_MESSAGE_2= 2;
	public const int MESSAGE_PARAM_MESSAGE_3= 3;
	public const int MESSAGE_PARAM_MESSAGE_4= 4;
	public const int MESSAGE_PARAM_MESSAGE_5= 5;
	public const int MESSAGE_PARAM_NOTE     = 6;
}
