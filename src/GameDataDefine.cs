/*
 * Holds fixed shop and reward tables as protected integer arrays for subclasses to read, plus two
 * static counts that match table sizes. Because the class derives from GameDefine, a
 * MonoBehaviour, each component instance gets its own copy of these arrays from the field
 * initializers.
 */
using UnityEngine;

/// <summary>
/// 게임DB 데이터
/// </summary>
public class GameDataDefine : GameDefine
{
	/// <summary>
	/// Equals treasureInfo's first dimension of six blocks.
	/// </summary>
	public static int TREASURE_COUNT = 6;
	/// <summary>
	/// Equals the row count of starShopInfo and the length of resStarItemName in GameDefine: nine.
	/// </summary>
	public static int STAR_ITEM_COUNT = 9;

    /// <summary>
    /// Four rows by four columns, addressed as [row, column]; the fourth row is all zeros. A
    /// rectangular initializer needs every row to have the same length, so a new column must be
    /// added to every row.
    /// </summary>
    protected int[,] heartShopInfo =
    {
        {                        1,            0,            0,            1 },
        {                       10,            0,          100,            5 },
        {                       25,            0,          150,           10 },
        {                        0,            0,            0,            0 }
    };

    /// <summary>
    /// Same 4 by 4 shape; the first column grows row by row and the second column is 2 in every
    /// row.
    /// </summary>
    protected int[,] gemShopInfo =
    {
        {                       10,            2,            0,         1000 },
        {                      100,            2,           10,        10000 },
        {                      260,            2,           30,        20000 },
        {                      750,            2,           50,        50000 }
    };

    /// <summary>
    /// Same 4 by 4 shape as the other shop tables, with the first column rising from 5000 to
    /// 140000.
    /// </summary>
    protected int[,] coinShopInfo =
	{
		{                     5000,           0,            0,           10 },
		{                    10000,           0,            0,           20 },
		{                    60000,           0,           20,           50 },
		{                    140000,           0,           40,          100 }
	};
		   
    /// <summary>
    /// Shaped [6, 6, 3]: six blocks of six rows. In each block the first column rises over the
    /// first five rows, and the sixth row is all zeros.
    /// </summary>
    protected int[,,] treasureInfo = 
	{
		{ {                        10,    1,     100},
		  {                        20,    3,      50},
		  {                        30,    1,     200},
		  {                        40,    3,      50},
		  {                        50,    1,     200},
		  {                        0,      0  ,      0} },

		{ {                         20,     0,      20},
		  {                         30,    5,      30},
		  {                         40,     0,      30},
		  {                         50,     0,     100},
		  {                         60,    5,      60},
		  {                         0,      0  ,      0} },

		{ {                         30,    4,      20},
		  {                         40,    4,      20},
		  {                         60,    0,      50},
		  {                         80,     0,      50},
		  {                         100,    4,      50},
		  {                         0,      0  ,      0} }, 

		{ {                         40,     4,      30},
		  {                         50,     0,      50},
		  {                         60,     1,     500},
		  {                         80,     4,      70},
		  {                        100,     2,      1},
		  {                        0,       0  ,     0} },

		{ {                         50,     6,      20},
		  {                        60,    6,      30},
		  {                        80,     0,      20},
		  {                        100,    6,      50},
		  {                        200,     2,       1},
		  {                        0,      0  ,      0} },  


		{ {                       100,    0,      200},
		  {                       200,    1,      500},
		  {                       300,    6,      50},
		  {                       400,    6,      50},
		  {                       500,    2,       10},
		  {                        0,     0  ,      0} } 
	};

	/// <summary>
	/// Shaped [7, 4, 4]. The last two blocks hold identical values, as do blocks 0 and 4.
	/// </summary>
	protected int[,,] itemShopInfo =
	{
		{ {                       1,    0,   0,     8},
		  {                       5,    0,   0,    40},
		  {                      12,    0,  20,    80},
		  {                      30,    0,  50,   160} },

		{ {                       1,    0,   0,     5},
		  {                       5,    0,   0,    25},
		  {                      12,    0,  20,    50},
		  {                      30,    0,  50,   100} },

		{ {                       1,    1,   0,  1500},
		  {                      10,    1,   0, 15000},
		  {                       1,    0,   0,     3},
		  {                      12,    0,  20,    30} },

		{ {                       1,    1,   0,  2000},
		  {                      10,    1,   0, 20000},
		  {                       1,    0,   0,     4},
		  {                      12,    0,  20,    40} },

		{ {                       1,    0,   0,     5},
		  {                       5,    0,   0,    25},
		  {                      12,    0,  20,    50},
		  {                      30,    0,  50,   100} },  


		{ {                       1,    1,   0,   500},
		  {                      10,    1,   0,  5000},
		  {                       1,    0,   0,     1},
		  {                      15,    0,  50,    10} },  

		{ {                       1,    1,   0,   500},
		  {                      10,    1,   0,  5000},
		  {                       1,    0,   0,     1},
		  {                      15,    0,  50,    10} }
	};

	/// <summary>
	/// Nine rows of four; the first column equals the row index, 0 to 8.
	/// </summary>
	protected int[,] starShopInfo =
	{
		{     0,      1,     0,      30   },       
		{     1,      1,     0,     100   },
		{     2,    500,     0,     100   },
		{     3,      1,     0,     300   },
		{     4,      1,     0,     100   },
		{     5,      1,     0,     100   },
		{     6,      1,     0,     150   },
		{     7,      1,     0,     300   },
		{     8,      1,     0,      50   }
	};

}
