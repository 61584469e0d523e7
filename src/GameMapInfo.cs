/*
 * Holds one stage's settings parsed from a '|'-separated record. SetMapInfoData requires at least
 * 13 fields and assigns them by position to the properties. In two play modes it adds 20 seconds
 * to a positive play time, and it resets the current game count to 1. A shorter record only logs
 * an error and leaves earlier values untouched. The properties themselves are plain get/set.
 */
using UnityEngine;

public class GameMapInfo {

    private int _mapIdx = 0;                    // 스테이지 MapNo
    private int _specialCount = 0;              // 특별 카드 등장 게임 진행 횟수
    private int _sessionCount = 0;              // 스토리 모드 시 얻는 샤드의 게임세션 계수
    private int _equalCount = 0;                // 이전 게임세션 유지 계수
    private int _playTime = 0;                  // 게임 플레이 타임
    private MissionType _missionType = MissionType.None;    // 보드에 주어진 최종 미션 코드
    private bool _isGlassOn = false;            // 유리 블록 비유효화 On/Off
    private int _maxGameCnt = 0;                // 플레이 게임 목표수
    private int _curGameCnt = 0;                // 현재 플레이 게임수
    private int _bossMode = 0;
    /// <summary>
    /// These four counts come from fields 9 to 12 of the record and are only stored and logged
    /// here.
    /// </summary>
    private int _alphabetCnt;
    private int _grayCnt;
    private int _rotateCnt;
    private int _totalCnt;

    #region Properties
    // 스테이지 MapNo
    public int MapIdx {
        get { return _mapIdx; }
        set { _mapIdx = value; }
    }

    // 특별 카드 등장 게임 진행 횟수
    public int SpecialCount {
        get { return _specialCount; }
        set { _specialCount = value; }
    }

    // 스토리 모드 시 얻는 샤드의 게임세션 계수
    public int SessionCount {
        get { return _sessionCount; }
        set { _sessionCount = value; }
    }

    // 이전 게임세션 유지 계수
    public int EqualCount {
        get { return _equalCount; }
        set { _equalCount = value; }
    }

    // 게임 플레이 타임
    public int PlayTime {
        get { return _playTime; }
        set { _playTime = value; }
    }

    // 보드에 주어진 최종 미션 코드
    public MissionType MissionType {
        get { return _missionType; }
        set { _missionType = value; }
    }

    // 유리 블록 비유효화 On/Off
    public bool IsGlassOn {
        get { return _isGlassOn; }
        set { _isGlassOn = value; }
    }

    // 플레이 게임 목표수
    public int MaxGameCnt {
        get { return _maxGameCnt; }
        set { _maxGameCnt = value; }
    }

    // 현재 플레이 게임수
    public int CurGameCnt {
        get { return _curGameCnt; }

        set { _curGameCnt = value; }
    }

    public int BossMode {
        get { return _bossMode; }

        set { _bossMode = value; }
    }

    public int AlphabetCnt {
        get { return _alphabetCnt; }

        set { _alphabetCnt = value; }
    }

    public int GrayCount {
        get { return _grayCnt; }

        set { _grayCnt = value; }
    }

    public int RotateCount {
        get { return _rotateCnt; }

        set { _rotateCnt = value; }
    }

    public int TotalCount {
        get { return _totalCnt; }

        set { _totalCnt = value; }
    }

    #endregion

    /// <summary>
    /// All fields keep their declared defaults until SetMapInfoData succeeds.
    /// </summary>
    public GameMapInfo() {

    }

    public void SetMapInfoData(string data) {

        // Fields past the thirteenth are ignored.
        string[] arrdata = data.Split('|');
        if (arrdata.Length >= 13) {
            // int.Parse throws on a non-numeric field, leaving the properties before it already
            // assigned.
            MapIdx = int.Parse(arrdata[0]);
            SpecialCount = int.Parse(arrdata[1]);
            SessionCount = int.Parse(arrdata[2]);
            EqualCount = int.Parse(arrdata[3]);
            PlayTime = int.Parse(arrdata[4]);
            // Reads the current play mode at parse time, so the mode must be set before parsing. A
            // play time of 40 becomes 60, while 0 stays 0.
            if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalGrayMode) {
                if (PlayTime > 0) {
                    PlayTime += 20;
                }
            }

            // The cast is not checked against the defined MissionType values.
            MissionType = (MissionType)int.Parse(arrdata[5]);
            // Only exactly 1 turns glass on; any other number means off.
            IsGlassOn = int.Parse(arrdata[6]) == 1 ? true : false;
            MaxGameCnt = int.Parse(arrdata[7]);
			BossMode = int.Parse(arrdata[8]);
            AlphabetCnt = int.Parse(arrdata[9]);
            GrayCount = int.Parse(arrdata[10]);
            RotateCount = int.Parse(arrdata[11]);
            TotalCount = int.Parse(arrdata[12]);

            // Each successful parse starts the game count again at 1.
            CurGameCnt = 1;

            PrintLog();
        }
        else {
            // Logs the field count actually found.
            csDebug.e("========= csMapInfoData Error Cnt :  " + arrdata.Length);
        }
    }

    /// <summary>
    /// Logs most parsed values; MissionType, IsGlassOn and TotalCount are not printed.
    /// </summary>
    void PrintLog() {
        csDebug.d("MapIdx : " + MapIdx);
        csDebug.d("SpecialCount : " + SpecialCount);
        csDebug.d("SessionCount : " + SessionCount);
        csDebug.d("PlayTime : " + PlayTime);
        csDebug.d("EqualCount : " + EqualCount);
        csDebug.d("MaxGameCnt : " + MaxGameCnt);
        csDebug.d("BossMode : " + BossMode);
		csDebug.d("AlphabetCnt : " + AlphabetCnt);
        csDebug.d("GrayCount : " + GrayCount);
        csDebug.d("RotateCount : " + RotateCount);
    }
}
