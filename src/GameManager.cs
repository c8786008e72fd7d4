/*
 * Holds the game's persistent state in a singleton that reads PlayerPrefs once, when it is
 * created. Per-role values live in a two-dimensional int array indexed by role and by ROLE_DATA.
 * The Role… properties read and write the row of the current Role, so changing Role changes which
 * row they reach. Stage indices are plain fields. Nothing is written back until SaveRoleData or
 * SaveStageData is called; each writes all of its keys and then calls PlayerPrefs.Save. The class
 * also provides a praise-voice helper and a helper that prefixes screen names.
 */
using UnityEngine;

/// <summary>
/// Persistent game data: the chosen role, each role's makeup, clothes and passed level, and the
/// stage design. Loaded from PlayerPrefs when first used.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Enum

    /// <summary>
    /// Each member cast to int indexes the first dimension of _roleData, so ROLE_COUNT must equal
    /// the number of members.
    /// </summary>
    public enum RoleType
    {
        Ballet,
        Hiphop,
    }

    /// <summary>
    /// The order matters. ResetMakeupData walks HAIR through LIP, and ROLE_DATA_COUNT is
    /// PASSED_LEVEL + 1, so PASSED_LEVEL must stay last. Saved keys use the member names, so
    /// renaming a member orphans its stored value.
    /// </summary>
    public enum ROLE_DATA
    {
        HAIR,
        EYESHADOW,
        EYEBROW,
        EYELASH,
        BLUSHER,
        LIP,
        TOP,
        BOTTOM,
        HEADWEAR,
        SHOE,
        BRACELET,
        PASSED_LEVEL,
    }

    #endregion

    #region Instance

    private static GameManager _instance;

    public static GameManager Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so a fresh one is made after a reset.
            if (_instance == null)
            {
                GameObject go = new GameObject("GameManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<GameManager>();
                // Data loads before the getter first returns, so callers always see stored or
                // default values.
                _instance.LoadData();
            }
            return _instance;
        }
    }

    #endregion

    #region Fields

    private const int ROLE_COUNT = 2;
    /// <summary>
    /// Twelve columns, because HAIR is 0 and PASSED_LEVEL is 11.
    /// </summary>
    private const int ROLE_DATA_COUNT = (int)ROLE_DATA.PASSED_LEVEL + 1;

    public bool _showRateUsOnMap;

    private RoleType _role;
    /// <summary>
    /// The cells stay zero only until LoadData fills each one with its stored or default value.
    /// </summary>
    private int[,] _roleData = new int[ROLE_COUNT, ROLE_DATA_COUNT];
    private LockManager.SCENE_TYPE _lastSceneType = LockManager.SCENE_TYPE.START;

    private int _stageBackdropIndex;
    private int _stageFloorIndex;
    /// <summary>
    /// Defaults to 1, matching the fallback LoadData uses for "Stage_MUSIC".
    /// </summary>
    private int _stageMusicIndex = 1;
    private int _stageSoundboxIndex;
    private int _stageLightingIndex;

    #endregion

    #region Properties

    public RoleType Role { get { return _role; } set { _role = value; } }

    public LockManager.SCENE_TYPE LastSceneType { get { return _lastSceneType; } set { _lastSceneType = value; } }

    /// <summary>
    /// Each of these properties reaches only the current role's row. For example, with Role set to
    /// Hiphop, RoleLipIndex = 3 stores into _roleData[1, 5].
    /// </summary>
    public int RoleHairIndex { get { return GetRoleValue(ROLE_DATA.HAIR); } set { SetRoleValue(ROLE_DATA.HAIR, value); } }
    public int RoleEyeshadowIndex { get { return GetRoleValue(ROLE_DATA.EYESHADOW); } set { SetRoleValue(ROLE_DATA.EYESHADOW, value); } }
    public int RoleEyebrowIndex { get { return GetRoleValue(ROLE_DATA.EYEBROW); } set { SetRoleValue(ROLE_DATA.EYEBROW, value); } }
    public int RoleEyelashIndex { get { return GetRoleValue(ROLE_DATA.EYELASH); } set { SetRoleValue(ROLE_DATA.EYELASH, value); } }
    public int RoleBlusherIndex { get { return GetRoleValue(ROLE_DATA.BLUSHER); } set { SetRoleValue(ROLE_DATA.BLUSHER, value); } }
    public int RoleLipIndex { get { return GetRoleValue(ROLE_DATA.LIP); } set { SetRoleValue(ROLE_DATA.LIP, value); } }
    public int RoleTopIndex { get { return GetRoleValue(ROLE_DATA.TOP); } set { SetRoleValue(ROLE_DATA.TOP, value); } }
    public int RoleBottomIndex { get { return GetRoleValue(ROLE_DATA.BOTTOM); } set { SetRoleValue(ROLE_DATA.BOTTOM, value); } }
    public int RoleHeadwearIndex { get { return GetRoleValue(ROLE_DATA.HEADWEAR); } set { SetRoleValue(ROLE_DATA.HEADWEAR, value); } }
    public int RoleShoeIndex { get { return GetRoleValue(ROLE_DATA.SHOE); } set { SetRoleValue(ROLE_DATA.SHOE, value); } }
    public int RoleBraceletIndex { get { return GetRoleValue(ROLE_DATA.BRACELET); } set { SetRoleValue(ROLE_DATA.BRACELET, value); } }
    public int RolePassedLevelIndex { get { return GetRoleValue(ROLE_DATA.PASSED_LEVEL); } set { SetRoleValue(ROLE_DATA.PASSED_LEVEL, value); } }

    public int StageBackdropIndex { get { return _stageBackdropIndex; } set { _stageBackdropIndex = value; } }
    public int StageFloorIndex { get { return _stageFloorIndex; } set { _stageFloorIndex = value; } }
    public int StageMusicIndex { get { return _stageMusicIndex; } set { _stageMusicIndex = value; } }
    public int StageSoundboxIndex { get { return _stageSoundboxIndex; } set { _stageSoundboxIndex = value; } }
    public int StageLightingIndex { get { return _stageLightingIndex; } set { _stageLightingIndex = value; } }

    #endregion

    #region Role Data

    public int GetDataValue(RoleType role, ROLE_DATA data)
    {
        // There is no range check: an enum value cast from outside its members gives an index that
        // throws IndexOutOfRangeException.
        return _roleData[(int)role, (int)data];
    }

    private int GetRoleValue(ROLE_DATA data)
    {
        return GetDataValue(_role, data);
    }

    private void SetRoleValue(ROLE_DATA data, int value)
    {
        _roleData[(int)_role, (int)data] = value;
    }

    /// <summary>
    /// Hair 100 is style 1 colour 0; every other value starts at 0.
    /// </summary>
    private static int GetDefaultValue(ROLE_DATA data)
    {
        return data == ROLE_DATA.HAIR ? 100 : 0;
    }

    private static string GetRoleKey(int role, int data)
    {
        // Builds the key from enum names, not numbers. For example, role 1 and data 5 give
        // "Hiphop_LIP".
        return string.Format("{0}_{1}", (RoleType)role, (ROLE_DATA)data);
    }

    /// <summary>
    /// The current role's six makeup values back to their defaults.
    /// </summary>
    public void ResetMakeupData()
    {
        // Covers indices 0 to 5 only, so clothes and PASSED_LEVEL keep their values. The change
        // lives in memory until SaveRoleData runs.
        for (ROLE_DATA data = ROLE_DATA.HAIR; data <= ROLE_DATA.LIP; data++)
        {
            SetRoleValue(data, GetDefaultValue(data));
        }
    }

    public void SaveRoleData()
    {
        // Writes both roles' rows, not only the current one.
        PlayerPrefs.SetInt("Role", (int)_role);
        for (int r = 0; r < ROLE_COUNT; r++)
        {
            for (int d = 0; d < ROLE_DATA_COUNT; d++)
            {
                PlayerPrefs.SetInt(GetRoleKey(r, d), _roleData[r, d]);
            }
        }
        PlayerPrefs.Save();
    }

    public void SaveStageData()
    {
        PlayerPrefs.SetInt("Stage_BACKDROP", _stageBackdropIndex);
        PlayerPrefs.SetInt("Stage_FLOOR", _stageFloorIndex);
        PlayerPrefs.SetInt("Stage_MUSIC", _stageMusicIndex);
        PlayerPrefs.SetInt("Stage_SOUNDBOX", _stageSoundboxIndex);
        PlayerPrefs.SetInt("Stage_LIGHTING", _stageLightingIndex);
        PlayerPrefs.Save();
    }

    private void LoadData()
    {
        // The stored int is cast to RoleType without any check.
        _role = (RoleType)PlayerPrefs.GetInt("Role", (int)RoleType.Ballet);
        for (int r = 0; r < ROLE_COUNT; r++)
        {
            for (int d = 0; d < ROLE_DATA_COUNT; d++)
            {
                // Keys that were never saved fall back to the defaults, so on a first run hair is
                // 100 and everything else is 0.
                _roleData[r, d] = PlayerPrefs.GetInt(GetRoleKey(r, d), GetDefaultValue((ROLE_DATA)d));
            }
        }

        _stageBackdropIndex = PlayerPrefs.GetInt("Stage_BACKDROP", 0);
        _stageFloorIndex = PlayerPrefs.GetInt("Stage_FLOOR", 0);
        _stageMusicIndex = PlayerPrefs.GetInt("Stage_MUSIC", 1);
        _stageSoundboxIndex = PlayerPrefs.GetInt("Stage_SOUNDBOX", 0);
        _stageLightingIndex = PlayerPrefs.GetInt("Stage_LIGHTING", 0);
    }

    #endregion

    #region Sound

    /// <summary>
    /// -1 plays a random praise line; otherwise index 0 is the first line, 1 the second, ...
    /// </summary>
    public void PlayRandomSidebarSoundEffect(int index)
    {
        string[] arrayPath = GameResPath.ARRAY_VO_PRAISE;
        // Random.Range with ints excludes the upper bound, so -1 picks from 0 to 2 among the three
        // paths. An index past the end is clamped: for example, 5 becomes Min(5, 2) = 2.
        int i = index < 0 ? Random.Range(0, arrayPath.Length) : Mathf.Min(index, arrayPath.Length - 1);
        AudioManager.Instance.PlaySoundEffect(arrayPath[i]);
    }

    #endregion

    public static string ScreenName(string screen)
    {
        // For example, "map" becomes "screen_map".
        return "screen_" + screen;
    }
}
