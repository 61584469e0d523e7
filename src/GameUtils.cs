/*
 * Static helpers that turn a card's column, row and floor into a screen position, and that split a
 * flat map index back into those three coordinates.
 */
using UnityEngine;

public class GameUtils : GameDefine
{
    public static Vector3 getCardPosition(int x, int y, int f) {
        int px = CARD_START_POSITION_X + x * CARD_WIDTH_HALF - f * FLOOR_MOVE_X;
        int py = CARD_START_POSITION_Y - y * CARD_HEIGHT_HALF + f * FLOOR_MOVE_Y;

        return new Vector3(px, py, 0);
    }

    /** 장마당 카드 개수 **/
    public static int GetFloorCardCount() {
        return MAX_MAP_FLOOR_ARRAY_CNT;
    }

    /** 장마당 전체 사이즈 얻기 **/
    public static int GetMapSize() {
        return MAX_MAP_TOTAL_ARRAY_CNT;
    }

    /// <summary>
    /// Indexes are laid out floor by floor as idx = f*W*H + y*W + x, with W = MAP_WIDTH and H =
    /// MAP_HEIGHT. Taking idx modulo one floor's size and then modulo or dividing by W gives back x
    /// and y.
    /// </summary>
    public static int GetIdxToX(int idx){
        return (idx % (MAP_WIDTH * MAP_HEIGHT)) % MAP_WIDTH;
    }

    public static int GetIdxToY(int idx){
        return (idx % (MAP_WIDTH * MAP_HEIGHT)) / MAP_WIDTH;
    }

    public static int GetIdxToF(int idx){
        return (idx / (MAP_WIDTH * MAP_HEIGHT));
    }
}
