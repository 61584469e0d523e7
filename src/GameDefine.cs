/*
 * Shared layout, drawing, scoring and timing constants, plus the stage icon table and the methods
 * that turn a stage number into an icon position on the map background.
 */
using UnityEngine;

/// <summary>
/// Class 기본 설정 상수값
/// </summary>
public class GameDefine : MonoBehaviour
{
	public static int MAP_WIDTH = 20;
	public static int MAP_HEIGHT = 18;
	public static int MAP_FLOOR = 5;

	/// <summary>
	/// Computed once when the class initializes, in declaration order: 20 by 18 gives 360 cells per
	/// floor and 1800 in all. These fields are static but not const, so reassigning MAP_WIDTH later
	/// would not update them.
	/// </summary>
	public static int MAX_MAP_FLOOR_ARRAY_CNT = MAP_WIDTH * MAP_HEIGHT;
	public static int MAX_MAP_TOTAL_ARRAY_CNT = MAP_FLOOR * MAX_MAP_FLOOR_ARRAY_CNT;

	public static int DRAW_FLOOR_DEPTH = 10000;

	public static int CARD_START_POSITION_X = -224;
	public static int CARD_START_POSITION_Y = 233;
	public static int CARD_WIDTH = 52;
	public static int CARD_HEIGHT = 66;
	public static int CARD_WIDTH_HALF = 26;
	public static int CARD_HEIGHT_HALF = 33;

	public static int FLOOR_MOVE_X = 10;
	public static int FLOOR_MOVE_Y = 10;

	public static int MAX_CARD_NORMAL = 30;
	public static int MAX_CARD_SPECIAL = 46;
	public static int MAX_CARD_ALPHABET = 26;

	public static int SESSION_CARD_IDX = 300;

	public static int DRAW_DEPTH_CARD = 1000;
    public static int DRAW_DEPTH_CARD_BG = 4000;
	public static int DRAW_DEPTH_CARD_TOUCH = 99999;

	public static int MAX_GOLD_SET_COUNT = 3;
	public static int MAX_BOSS_LIFE_SET_COUNT = 3;

	public static float REVERSE_WAIT_TIME = 2.0f;
	public static float MAX_COMBO_WAIT_TIME = 1.5f;

	public static string TAG_CARD = "Card";
	public static string TAG_BAT = "Bat";

	public static int SCORE_NORMAL = 100;
	public static int SCORE_GOLD = 200;

	public static int MAP_BG_HEIGHT = 284;

	/// <summary>
	/// Twenty rows, one per icon slot, matching STAGE_ICON_CNT. Columns 0 and 1 feed getIconPosX
	/// and getIconPosY.
	/// </summary>
	protected int[,] mapIconInfo =
	{
		{  95, 377,  1},
		{ 163, 521,  2},
		{  14, 594,  3},
		{-142, 661,  4},
		{-140, 824,  5},
		{  20, 895,  6},
		{ 169,1012,  7},
		{  -2,1095,  8},
		{-122,1241,  9},
		{  36,1307, 10},
		{ 103,1473, 11},
		{ -59,1545, 12},
		{  15,1674, 13},
		{ 139,1797, 14},
		{  15,1898, 15},
		{ -28,2040, 16},
		{ 129,2130, 17},
		{ 166,2288, 18},
		{ -24,2357, 19},
		{   4,2501, 20},
	};

	protected string[] resItemName =
	{
		// 아이템 리소스 이름
		"heart","gem","coin","easy","sunglass","hammer", "rotate", "item_goldfinger","hint"
	};

	protected string[] resStarItemName =
	{
		// 아이템 리소스 이름
		"heart","tc_05_menu","coin","easy","3d","hammer", "rotate", "finger","hint"
	};

	public static float TIMER_MODE_MAX_TIME = 20f;
	public static float TIMER_MODE_ADD_TIME = 1f;

	public static int MAX_STAGE_CNT = 19;
	public static int STAGE_BG_CNT = 10;
	public static int STAGE_ICON_CNT = 20;

	public static int HEART_CHARGE_TIME = 600;

	public static int DRAW_BG_CNT = 6;
    public static int BG_IMG_HEIGHT = 284;

	/// <summary>
	/// 284 times 10, so 2840 units per group of 20 icons in getIconPosY.
	/// </summary>
	public static int BG_STAGE_HEIGHT = BG_IMG_HEIGHT * STAGE_BG_CNT;

	protected int[] gameBgIdx =
	{
		5, 4, 0, 1, 2, 3, 6, 7, 8, 9, 10
	};

    public int getIconPosX(int idx)
	{
		// Icons repeat every 20 stages, so stage 25 uses row 5 and gets x 20. A negative idx gives
		// a negative remainder, and the array access then throws.
		int iconIdx = (idx % STAGE_ICON_CNT);

		return mapIconInfo [iconIdx, 0];
	}

	/// <summary>
	/// Adds one 2840-unit band per full group of 20. Stage 25 gets 1 times 2840 plus 895, which is
	/// y 3735.
	/// </summary>
	public int getIconPosY(int idx)
	{
		int iconIdx = (idx % STAGE_ICON_CNT);
		int bgIdx = (idx / STAGE_ICON_CNT);

		return (bgIdx * BG_STAGE_HEIGHT) + mapIconInfo [iconIdx, 1];
	}


}
