/*
 * Holds the game's session state and the persisted player record as one singleton that survives
 * scene loads. Per-run values such as score, coins, bonuses, gem pickups and play mode live in
 * plain fields. Hearts, currencies, items, stars, stage progress and treasures live in a SaveData
 * object. That object is written as JSON through csPlayerPrefs only when SaveGameData is called.
 * MapIdx, PlayStage, setStar and getStar route to a normal or a cave copy of the data depending on
 * GamePlayMode, so the mode must be set before they are used. Network results arrive as
 * dictionaries and are wrapped into typed objects that other code reads back.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class GameDataManager : GameDataDefine {
    // MapId
    public string[] MapIds = new string[]{};

    // GamePlayMode
    private GamePlayMode _gamePlayMode;
    private bool timerMode = false;

    private int _mapIdx;
    private int _caveIdx;

    private bool isEasyMode;

    private int _gameScore;
    private int gameCoin;

    private bool _useGlasses;
    private bool _usePlusTime;

    private float _playTime;

    private SearchStageRankData rankData;
    private NetMailListData netMailListData;
    private NetHalloweenRankData netHalloweenRankData;
    /// <summary>
    /// LoadSaveData and SetUserInfoData replace this object as a whole. Properties backed by it
    /// change only the in-memory copy until SaveGameData writes it out.
    /// </summary>
    private SaveData saveData = new SaveData();

    private MenuCreateType menuType;

    private bool isNewStageOpen = false;

    private int bonusCoin = 0;
    private int bonusLife = 0;
    private int bonusScore = 0;

    private int mailCount = 0;

    public GameMapInfo _gameMapInfo = new GameMapInfo();

    public string HalloweenModeYN = string.Empty;

    public byte[] NetMapData = null;
    public bool IsPackageShow = false;

    /// <summary>
    /// Score thresholds for one, two and three stars. These defaults stand until InitStarScore
    /// rescales them from a count.
    /// </summary>
    private float[] starScores = new float[]{
        500,
        1500,
        2500
    };

    public int MaxGameStage = GameDefine.MAX_STAGE_CNT;
    /// <summary>
    /// Both counts scale with MaxGameStage, so raising the stage count raises the number of
    /// backgrounds and icons by the per-stage constants.
    /// </summary>
    public int TOTAL_BG_CNT { get { return MaxGameStage * GameDefine.STAGE_BG_CNT; } }
    public int MAX_ICON_CNT { get { return MaxGameStage * GameDefine.STAGE_ICON_CNT; } }

    // 보석 리스트
    private List<GemType> gems = new List<GemType>();
    /// <summary>
    /// Parallel to gems. AddGem and ClearGem change both lists together, so index i of one always
    /// matches index i of the other.
    /// </summary>
    private List<Vector3> gemsPos = new List<Vector3>();

    // Instance
    private static GameDataManager _instance = null;
    /// <summary>
    /// Lazy singleton. It uses an existing component in the scene if one is found, otherwise it
    /// creates a new GameObject carrying one, and it caches the result for later calls.
    /// </summary>
    public static GameDataManager Instance
    {
        get
        {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(GameDataManager)) as GameDataManager;
                if (_instance == null) {
                    _instance = new GameObject ("GameDataManager", typeof(GameDataManager)).GetComponent<GameDataManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Keeps the manager alive across scene loads and loads the saved record at startup.
    /// </summary>
    void Awake() {
        GameObject.DontDestroyOnLoad (gameObject);

        LoadSaveData ();
    }

    public GamePlayMode GamePlayMode {
        get { return _gamePlayMode; }
        set { _gamePlayMode = value; }
    }

    public bool IsTimerMode {
        get { return timerMode; }
        set { timerMode = value; }
    }

    public GameMapInfo GameMapInfo {
        get { return _gameMapInfo; }
        set { _gameMapInfo = value; }
    }

    public bool IsBuyFirstPackage {
        get { return saveData.buyFirstPackage; }
        set { saveData.buyFirstPackage = value; }
    }

    public MenuCreateType MenuType {
        get { return menuType; }
        set { menuType = value; }
    }

    public bool IsNewStageOpen {
        get { return isNewStageOpen; }
        set { isNewStageOpen = value; }
    }

    /// <summary>
    /// Stores two independent indices. Cave and gray-test modes use _caveIdx, and every other mode
    /// uses _mapIdx, so switching GamePlayMode between a set and a get reads a different value.
    /// </summary>
    public int MapIdx {
        get {
            if (GamePlayMode == GamePlayMode.StroyCaveMode || GamePlayMode == GamePlayMode.TestLocalGrayMode) {
                return _caveIdx;
            }
            else {
                return _mapIdx;
            }
        }
        set {
            if (GamePlayMode == GamePlayMode.StroyCaveMode || GamePlayMode == GamePlayMode.TestLocalGrayMode) {
                _caveIdx = value;
            }
            else {
                _mapIdx = value;
            }
        }
    }

    public int GameScore {
        get { return _gameScore; }
        set { _gameScore = value; }
    }

    public int GameCoin {
        get { return gameCoin; }
        set { gameCoin = value; }
    }

    public bool IsEasyMode {
        get { return isEasyMode; }
        set { isEasyMode = value; }
    }

    public bool UseGlasses {
        get { return _useGlasses; }
        set { _useGlasses = value; }
    }

    public bool IsGlassOn {
        get { return GameMapInfo.IsGlassOn; }
    }

    public bool UsePlusTime {
        get { return _usePlusTime; }
        set { _usePlusTime = value; }
    }

    public float PlayTime {
        get { return _playTime; }
        set { _playTime = value; }
    }

    public int BonusCoin {
        get { return bonusCoin; }
        set { bonusCoin = value; }
    }

    public int BonusLife {
        get { return bonusLife; }
        set { bonusLife = value; }
    }

    public int BonusScore {
        get { return bonusScore; }
        set { bonusScore = value; }
    }

    public int MailCount {
        get { return mailCount; }
        set { mailCount = value; }
    }

    public string UserId {
        get { return saveData.userId; }
        set { saveData.userId = value; }
    }

    public string UserNick {
        get { return saveData.userNick; }
        set { saveData.userNick = value; }
    }


    /// <summary>
    /// Spends one heart if at least one is left, and returns false with no change at zero. When the
    /// count drops from 5 to 4, the current time is stored as the heart use time, which starts the
    /// recharge timer that UserInfoPopup reads. The change is not written to storage here.
    /// </summary>
    public bool UseHeart() {
        int cnt = HeartCount - 1;
        if (0 <= cnt) {
            if (cnt == 4) {
                setUseHeartTime ();
            }
            HeartCount = cnt;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wipes stored data, then reloads. When the stored user info is empty afterwards, LoadSaveData
    /// writes fresh defaults.
    /// </summary>
    public void ClearGameData() {
        csPlayerPrefs.ClearAllData ();
        LoadSaveData ();
    }

    /// <summary>
    /// Serializes the whole SaveData to JSON and stores it as the user info string. None of the
    /// property setters persist anything on their own.
    /// </summary>
    public void SaveGameData() {
        string json = JsonFx.Json.JsonWriter.Serialize (saveData);
        csDebug.d ("SaveGameData : [" + json + "]");
        csPlayerPrefs.SetUserInfo (json);
    }

    /// <summary>
    /// An empty or missing string means no record exists yet, so defaults are set and written back
    /// at once and the next load finds data. Otherwise the stored JSON replaces saveData with a
    /// newly deserialized object.
    /// </summary>
    public void LoadSaveData() {
        string json = csPlayerPrefs.GetUserInfo ();
        csDebug.d ("LoadSaveData : [" + json + "]");

        if (string.IsNullOrEmpty (json)) {
            // 초기화
            saveData.InitData ();
            SaveGameData ();
        }
        else {
            saveData = JsonFx.Json.JsonReader.Deserialize<SaveData>(json);
        }

        saveData.Show ();
    }

    /// <summary>
    /// Takes the UTF-8 JSON bytes in the form produced by GetUserInfoData, replaces the whole
    /// record with them and persists it immediately.
    /// </summary>
    public void SetUserInfoData(byte[] data) {
        string str = Encoding.UTF8.GetString (data);
        saveData = JsonFx.Json.JsonReader.Deserialize<SaveData>(str);
        SaveGameData ();
    }

    public byte[] GetUserInfoData() {
        string data = JsonFx.Json.JsonWriter.Serialize (saveData);
        return Encoding.UTF8.GetBytes (data);
    }

    public void SetMapInfoData(string data) {
        // gameMapInfo 설정
        GameMapInfo.SetMapInfoData (data);
    }

    /// <summary>
    /// Advances to the next game as a side effect whenever it returns true. Halloween mode always
    /// continues. Otherwise a multi-game map continues while CurGameCnt is below MaxGameCnt: with
    /// MaxGameCnt 3 and CurGameCnt 2 it moves to 3 and returns true, and the next call returns
    /// false.
    /// </summary>
    public bool HasNextGame() {
        if (Instance.GamePlayMode == GamePlayMode.HalloweenMode) {
            GameMapInfo.CurGameCnt++;
            return true;
        }

        if (GameMapInfo.MaxGameCnt > 1 && GameMapInfo.MaxGameCnt > GameMapInfo.CurGameCnt) {
            GameMapInfo.CurGameCnt++;
            return true;
        }
        else {
            return false;    
        }
    }

    /// <summary>
    /// Sets the use time to a given value, which lets the heart recharge carry leftover time
    /// forward. setUseHeartTime stamps the current time instead.
    /// </summary>
    public void initUseHeartTime(long time) {
        saveData.heartUseTime = time;
    }

    public void setUseHeartTime() {
        saveData.heartUseTime = csTimeUtil.GetCurrentTime ();
    }

    public long getUseHeartTime() {
        return saveData.heartUseTime;
    }


    /// <summary>
    /// A null dictionary clears the stored result, so GetRnkData returns null until new data
    /// arrives. The mail and Halloween setters below follow the same rule.
    /// </summary>
    public void SetRankData (Dictionary<string, object> dic) {
        if (dic != null) {
            rankData = new SearchStageRankData(dic);
        }
        else {
            rankData = null;
        }
    }
    public SearchStageRankData GetRnkData() {
        return rankData;
    }


    public void SetNetMailListData (Dictionary<string, object> dic) {
        if (dic != null) {
            netMailListData = new NetMailListData(dic);
        }
        else {
            netMailListData = null;
        }
    }
    public NetMailListData GetNetMailListData() {
        return netMailListData;
    }


    public void SetNetHalloweenRankListData (Dictionary<string, object> dic) {
        if (dic != null) {
            netHalloweenRankData = new NetHalloweenRankData(dic);
        }
        else {
            netHalloweenRankData = null;
        }
    }

    public NetHalloweenRankData GetNetHalloweenRankListData() {
        return netHalloweenRankData;
    }


    /// <summary>
    /// Rescales the thresholds to one, two and three times totalCnt * 80. For totalCnt 10 they
    /// become 800, 1600 and 2400.
    /// </summary>
    public void InitStarScore(int totalCnt) {
        starScores [0] = totalCnt * 80;
        starScores [1] = starScores [0] * 2;
        starScores [2] = starScores [0] * 3;
    }

    /// <summary>
    /// idx must be 0, 1 or 2; any other value throws.
    /// </summary>
    public float GetStarScore(int idx) {
        return starScores [idx];
    }

    public int HeartCount {
        get { return saveData.heartCount; }
        set { saveData.heartCount = value; }
    }

    public int TotalStarCount {
        get { return saveData.totalStarCount; }
        set { saveData.totalStarCount = value; }
    }

    public int DiaCount {
        get { return saveData.diaCount; }
        set { saveData.diaCount = value; }
    }

    public int GoldCount {
        get { return saveData.goldCount; }
        set { saveData.goldCount = value; }
    }

    // UI에서 사용하는 플레이 스테이지
    public int PlayStageNormal {
        // Always the normal-mode stage, whatever GamePlayMode is, unlike PlayStage below.
        get {
            return saveData.playStage;
        }
    }

    // 실제 플레이 스테이지
    public int PlayStage {
        // Cave and gray-test modes read playCaveStage, and all other modes read playStage. The
        // setter routes the same way.
        get {
            if (GamePlayMode == GamePlayMode.StroyCaveMode || GamePlayMode == GamePlayMode.TestLocalGrayMode) {
                return saveData.playCaveStage;
            }
            else {
                return saveData.playStage;
            }
        }
        set {
            if (GamePlayMode == GamePlayMode.StroyCaveMode || GamePlayMode == GamePlayMode.TestLocalGrayMode) {
                saveData.playCaveStage = value;
            }
            else {
                saveData.playStage = value;
            }
        }
    }

    public int CharacterType {
        get {
            return saveData.charType;
        }
        set {
            saveData.charType = value;
        }
    }

    /// <summary>
    /// Item slots map by ItemType: Easy 1, Glass 2, Hammer 3, Tornado 4, Finger 5, Hint 6, PlusTime
    /// 7. UseItem, AddItem and GetItemCnt must keep this mapping in step.
    /// </summary>
    private int Item1Cnt {
        get {
            return saveData.item1Cnt;
        }
        set {
            saveData.item1Cnt = value;
        }
    }

    private int Item2Cnt {
        get {
            return saveData.item2Cnt;
        }
        set {
            saveData.item2Cnt = value;
        }
    }

    private int Item3Cnt {
        get {
            return saveData.item3Cnt;
        }
        set {
            saveData.item3Cnt = value;
        }
    }

    private int Item4Cnt {
        get {
            return saveData.item4Cnt;
        }
        set {
            saveData.item4Cnt = value;
        }
    }

    private int Item5Cnt {
        get {
            return saveData.item5Cnt;
        }
        set {
            saveData.item5Cnt = value;
        }
    }

    private int Item6Cnt {
        get {
            return saveData.item6Cnt;
        }
        set {
            saveData.item6Cnt = value;
        }
    }

    private int Item7Cnt {
        get {
            return saveData.item7Cnt;
        }
        set {
            saveData.item7Cnt = value;
        }
    }

    /// <summary>
    /// Deducts only when the stock covers the request. With 3 glasses, using 2 leaves 1 and returns
    /// true, while using 4 returns false and leaves 3. Types outside the seven listed also return
    /// false.
    /// </summary>
    public bool UseItem(ItemType type, int useCnt) {
        if (ItemType.Easy == type) {
            if (Item1Cnt >= useCnt) {
                Item1Cnt -= useCnt;
                return true;
            }
        }
        else if (ItemType.Glass == type) {
            if (Item2Cnt >= useCnt) {
                Item2Cnt -= useCnt;
                return true;
            }
        }
        else if (ItemType.Hammer == type) {
            if (Item3Cnt >= useCnt) {
                Item3Cnt -= useCnt;
                return true;
            }
        }
        else if (ItemType.Tornado == type) {
            if (Item4Cnt >= useCnt) {
                Item4Cnt -= useCnt;
                return true;
            }
        }
        else if (ItemType.Finger == type) {
            if (Item5Cnt >= useCnt) {
                Item5Cnt -= useCnt;
                return true;
            }
        }
        else if (ItemType.Hint == type) {
            if (Item6Cnt >= useCnt) {
                Item6Cnt -= useCnt;
                return true;
            }
        }
        else if (ItemType.PlusTime == type) {
            if (Item7Cnt >= useCnt) {
                Item7Cnt -= useCnt;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// setStar(i, 0) never lowers a star, so this only appends zero entries for indices missing
    /// from the active list. Because the loop runs upward from 0, each append lands at its own
    /// index. Nothing changes unless stage is above the current mode's PlayStage.
    /// </summary>
    public void OpenStage(int stage) {
        // saveData update
        if (stage > PlayStage) {
            // playStage가 바뀔 경우 바뀌지 않은 스테이지는 0으로 만들어 준다.
            for (int i = 0; i < stage; i++) {
                setStar (i, 0);
            }
            PlayStage = stage;
        }
    }

    // 스테이지 리얼오픈
    public void OpenStageReal(int stage) {
        // Works on the normal list and playStage whatever the mode. It pads stars with zeros up to
        // stage entries, keeps existing entries that are 0 or more, then raises playStage. A stage
        // at or below playStage changes nothing.
        int step = 0;
        if (stage > saveData.playStage) {
            for (int i = 0; i < stage; i++) {
                if (saveData.stars.Count > i) {
                    if (step > saveData.stars [i])
                        saveData.stars [i] = step;
                }
                else
                    saveData.stars.Add (step);
            }
            // 리얼오픈 스테이지 카운트
            saveData.playStage = stage;
        }
    }

    // 스테이지 리얼오픈
    public void OpenStageDark(int stage) {
        // Same steps as OpenStageReal, applied to caveStars and playCaveStage.
        int step = 0;
        if (stage > saveData.playCaveStage) {
            for (int i = 0; i < stage; i++) {
                if (saveData.caveStars.Count > i) {
                    if (step > saveData.caveStars [i])
                        saveData.caveStars [i] = step;
                }
                else
                    saveData.caveStars.Add (step);
            }
            // 리얼오픈 스테이지 카운트
            saveData.playCaveStage = stage;
        }
    }

    /// <summary>
    /// Heart, Dia and Coin raise their counters directly, and item mail types go through AddItem.
    /// Mail types not listed here change nothing, and nothing is saved.
    /// </summary>
    public void AddMailItem(MailType type, int cnt) {
        if (MailType.Heart == type) {
            Instance.HeartCount += cnt;
        }
        else if (MailType.Dia == type) {
            Instance.DiaCount += cnt;
        }
        else if (MailType.Coin == type) {
            Instance.GoldCount += cnt;
        }
        else if (MailType.Easy == type) {
            Instance.AddItem (ItemType.Easy, cnt);
        }
        else if (MailType.Glass == type) {
            Instance.AddItem (ItemType.Glass, cnt);
        }
        else if (MailType.Hammer == type) {
            Instance.AddItem (ItemType.Hammer, cnt);
        }
        else if (MailType.Tornado == type) {
            Instance.AddItem (ItemType.Tornado, cnt);
        }
        else if (MailType.Finger == type) {
            Instance.AddItem (ItemType.Finger, cnt);
        }
        else if (MailType.Hint == type) {
            Instance.AddItem (ItemType.Hint, cnt);
        }
    }

    /// <summary>
    /// Types without a slot are ignored, and no upper bound is applied to the counts.
    /// </summary>
    public void AddItem(ItemType type, int addCnt) {
        if (ItemType.Easy == type) {
            Item1Cnt += addCnt;
        }
        else if (ItemType.Glass == type) {
            Item2Cnt += addCnt;
        }
        else if (ItemType.Hammer == type) {
            Item3Cnt += addCnt;
        }
        else if (ItemType.Tornado == type) {
            Item4Cnt += addCnt;
        }
        else if (ItemType.Finger == type) {
            Item5Cnt += addCnt;
        }
        else if (ItemType.Hint == type) {
            Item6Cnt += addCnt;
        }
        else if (ItemType.PlusTime == type) {
            Item7Cnt += addCnt;
        }
    }

    /// <summary>
    /// Returns 0 for types without a slot.
    /// </summary>
    public int GetItemCnt(ItemType type) {
        if (ItemType.Easy == type) {
            return Item1Cnt;
        }
        else if (ItemType.Glass == type) {
            return Item2Cnt;
        }
        else if (ItemType.Hammer == type) {
            return Item3Cnt;
        }
        else if (ItemType.Tornado == type) {
            return Item4Cnt;
        }
        else if (ItemType.Finger == type) {
            return Item5Cnt;
        }
        else if (ItemType.Hint == type) {
            return Item6Cnt;
        }
        else if (ItemType.PlusTime == type) {
            return Item7Cnt;
        }
        else {
            return 0;
        }
    }

    /// <summary>
    /// treasureInfo[idx, level, 0] is the number of pieces needed to finish the current level; 0
    /// means there is no further level, and the call returns false without counting. Otherwise the
    /// count grows, and on reaching the need it resets to 0 with the level raised. With a need of 3
    /// and count 2, one more piece gives count 0 and level 1. A treasure seen for the first time is
    /// added at level 0 with count 1 without consulting the table.
    /// </summary>
    public bool addTreasure(int idx) {
        foreach (Treasure treasure in saveData.treasure) {
            if (treasure.idx == idx) {
                if (treasureInfo [idx, treasure.level, 0] > 0) {
                    treasure.count++;
                    if (treasure.count >= treasureInfo [idx, treasure.level, 0]) {
                        treasure.count = 0;
                        treasure.level++;
                    }
                    return true;
                }
                else {
                    return false;
                }
            }
        }
        Treasure info = new Treasure ();
        info.idx = idx;
        info.count = 1;
        info.level = 0;
        saveData.AddTreasure (info);
        return true;
    }

    /// <summary>
    /// Raises the level at once and clears the progress count, under the same table check as
    /// addTreasure. A treasure not yet recorded starts at level 1.
    /// </summary>
    public bool levUpTreasure(int idx) {
        foreach (Treasure treasure in saveData.treasure) {
            if (treasure.idx == idx) {
                if (treasureInfo [idx, treasure.level, 0] > 0) {
                    treasure.count = 0;
                    treasure.level++;
                    return true;
                }
                else {
                    return false;
                }
            }
        }
        Treasure info = new Treasure ();
        info.idx = idx;
        info.count = 0;
        info.level = 1;
        saveData.AddTreasure (info);
        return true;
    }

    /// <summary>
    /// Unknown treasures report level 0; getTreasureCount below likewise reports 0.
    /// </summary>
    public int getTreasureLevel(int idx) {
        foreach (Treasure treasure in saveData.treasure) {
            if (treasure.idx == idx) {
                return treasure.level;
            }
        }
        return 0;
    }

    public int getTreasureCount(int idx) {
        foreach (Treasure treasure in saveData.treasure) {
            if (treasure.idx == idx) {
                return treasure.count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Gem types map to treasure rows by subtracting 1. Every level already reached (0 to level -
    /// 1) whose column 1 equals the requested bonus adds its column 2. For example, at level 2
    /// where row 0 is a COIN row worth 10 and row 1 is a SCORE row, asking for COIN yields 10.
    /// NONE, and any bonus outside the seven listed, gives 0.
    /// </summary>
    public int GetTreasureBonus(GemBonusType bonus, GemType type) {
        int total = 0;
        if (bonus != GemBonusType.NONE) {
            int idx = (int)(type) - 1;
            int level = getTreasureLevel (idx);
            if (level > 0) {
                for (int i = 0; i < level; i++) {
                    if (treasureInfo [idx, i, 1] == (int)bonus) {
                        if (GemBonusType.COIN == bonus) {
                            total += treasureInfo [idx, i, 2];
                        }
                        else if (GemBonusType.SCORE == bonus) {
                            total += treasureInfo [idx, i, 2];
                        }
                        else if (GemBonusType.LIFE_TIME == bonus) {
                            total += treasureInfo [idx, i, 2];
                        }
                        else if (GemBonusType.HINT == bonus) {
                            total += treasureInfo [idx, i, 2];
                        }
                        else if (GemBonusType.SORT == bonus) {
                            total += treasureInfo [idx, i, 2];
                        }
                        else if (GemBonusType.HAMMER == bonus) {
                            total += treasureInfo [idx, i, 2];
                        }
                        else if (GemBonusType.MISSILE == bonus) {
                            total += treasureInfo [idx, i, 2];
                        }
                    }
                }
            }
        }
        return total;
    }

    /// <summary>
    /// Keeps the best star count, so an existing entry is only raised. A missing entry is appended
    /// at the end of the list, which puts it at idx only when idx equals the current count.
    /// Negative indices, and modes other than the two story modes and two test modes, are ignored.
    /// </summary>
    public void setStar(int idx, int star) {
        if (idx >= 0) {
            if (GamePlayMode.StroyMode == Instance.GamePlayMode ||
                GamePlayMode.TestLocalMode == Instance.GamePlayMode) {
                if (saveData.stars.Count > idx) {
                    if (star > saveData.stars [idx])
                        saveData.stars [idx] = star;
                }
                else
                    saveData.stars.Add (star);
            }
            else if (GamePlayMode.StroyCaveMode == Instance.GamePlayMode ||
                     GamePlayMode.TestLocalGrayMode == Instance.GamePlayMode) {
                if (saveData.caveStars.Count > idx) {
                    if (star > saveData.caveStars [idx])
                        saveData.caveStars [idx] = star;
                }
                else
                    saveData.caveStars.Add (star);
            }
        }
    }

    /// <summary>
    /// Returns 0 for a negative or out-of-range index, a null list, or any mode without a star
    /// list.
    /// </summary>
    public int getStar(int idx) {
        if (GamePlayMode.StroyMode == Instance.GamePlayMode ||
            GamePlayMode.TestLocalMode == Instance.GamePlayMode) {
            if (idx >= 0 && saveData.stars != null && saveData.stars.Count > idx) {
                return saveData.stars [idx];
            }
        }
        else if (GamePlayMode.StroyCaveMode == Instance.GamePlayMode ||
                 GamePlayMode.TestLocalGrayMode == Instance.GamePlayMode) {
            if (idx >= 0 && saveData.caveStars != null && saveData.caveStars.Count > idx) {
                return saveData.caveStars [idx];
            }
        }

        return 0;
    }

    public void AddGem(GemType type, Vector3 pos) {
        gems.Add (type);
        gemsPos.Add (pos);
    }

    public void ClearGem() {
        gems.Clear ();
        gemsPos.Clear ();
    }

    public int GetGemCount() {
        return gems.Count;
    }

    /// <summary>
    /// Throws when idx is outside 0 to GetGemCount() - 1; GetGemPosition below has the same range.
    /// </summary>
    public GemType GetGemType(int idx) {
        return gems [idx];
    }

    public Vector3 GetGemPosition(int idx) {
        return gemsPos [idx];
    }
}
