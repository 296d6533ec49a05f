/*
 * Shared enumerations for game systems, editor settings, localization and JSON tagging. Members
 * marked XmlEnum are read and written by XmlSerializer under the given lowercase strings rather
 * than their C# names, so data files must use those strings. Enums without explicit values number
 * their members from zero in declaration order, so inserting a member shifts the integers of every
 * member after it.
 */
using System.Xml.Serialization;

public enum BGMState
{
    PLAY,
    STOP,
}
public enum BackResponses
{
    QUIT,
    GOTO_LEVEL,
}
public enum CUTSCENE_EFFECT
{
    /// <summary>
    /// XmlSerializer accepts only "shake" or "none" here and rejects any other string.
    /// </summary>
    [XmlEnum("shake")]
    SHAKE,
    [XmlEnum("none")]
    NONE,
}
public enum CUTSCENE_TYPE
{
    [XmlEnum("dialog")]
    DIALOG,
    [XmlEnum("full_scene")]
    FULL_SCENE,
}
public enum ChallengeBehaviour
{
    [XmlEnum("highest")]
    HIGHEST,
    [XmlEnum("cumulative")]
    CUMULATIVE,
}
public enum EnemyType
{
    CREEP,
    MINI_BOSS,
    MIDDLE_BOSS,
    BOSS
}
public enum MERC_CLASS
{
    NEWBIE,
    EXPERT,
    ELITE,
}
public enum MERC_STATE
{
    UNLOADED,
    LOCKED,
    IDLE,
    ON_MISSION,
    FINISHED
}
public enum PET_SKILL
{
    [XmlEnum("heal")]
    HEAL,
    [XmlEnum("bomb")]
    BOMB,
    [XmlEnum("combo_up")]
    COMBO_UP,
    /// <summary>
    /// Serialized as "damage_up"; renaming the member keeps existing XML readable, but changing the
    /// attribute string does not.
    /// </summary>
    [XmlEnum("damage_up")]
    ATK_UP,
    [XmlEnum("time_stop")]
    TIME_STOP,
    [XmlEnum("time_slow")]
    TIME_SLOW,
}
/// <summary>
/// Shares several XML names with PET_SKILL, but it is a separate type with a different member
/// order, so the integers do not line up: HEAL is 1 here and 0 there.
/// </summary>
public enum POTION_TYPE
{
    [XmlEnum("bomb")]
    BOMB,
    [XmlEnum("heal")]
    HEAL,
    /// <summary>
    /// Data files must write "auto_combo" for this member.
    /// </summary>
    [XmlEnum("auto_combo")]
    AUTO,
    [XmlEnum("combo_up")]
    COMBO_UP,
    [XmlEnum("damage_up")]
    ATK_UP,
    [XmlEnum("fill_skill")]
    FILL_SKILL,
    [XmlEnum("shield")]
    SHIELD,
}
public enum ParticleEvent
{
    None,
    Attack,
    UI
}
/// <summary>
/// COMMON is 0 and LEGENDARY is 4, so any stored numeric values depend on this order.
/// </summary>
public enum RARITY
{
    [XmlEnum("common")]
    COMMON,
    [XmlEnum("uncommon")]
    UNCOMMON,
    [XmlEnum("rare")]
    RARE,
    [XmlEnum("epic")]
    EPIC,
    [XmlEnum("legendary")]
    LEGENDARY,
}
public enum UpgradeType
{
    [XmlEnum("hp")]
    HP,
    [XmlEnum("atk")]
    ATK,
    [XmlEnum("combo")]
    Combo,
}
public enum eMoveMethod
{
    LeftRight,
    UpDown,
    CircularXY_Clockwise,
    CircularXY_CounterClockwise,
    CircularXZ_Clockwise,
    CircularXZ_CounterClockwise,
    CircularYZ_Clockwise,
    CircularYZ_CounterClockwise
}
namespace Ixdeza.Module.Achievements
{
    public enum Comparator
    {
        [XmlEnum("more")]
        MORE,
        [XmlEnum("less")]
        LESS,
        /// <summary>
        /// The hyphenated strings must match the data exactly.
        /// </summary>
        [XmlEnum("more-or-equal")]
        MORE_OR_EQUAL,
        [XmlEnum("less-or-equal")]
        LESS_OR_EQUAL,
        [XmlEnum("equal")]
        EQUAL
    }
    public enum InitializationPhase
    {
        ON_AWAKE,
        ON_START,
        MANUAL
    }
}
namespace EasyEditor
{
    /// <summary>
    /// Values are distinct powers of two, so platforms combine with bitwise OR; for example, iOS |
    /// Android gives 3.
    /// </summary>
    public enum Compatibility
    {
        iOS = 1,
        Android = 2,
        WindowsPhone = 4,
        PS4 = 8,
        Wii = 16,
        XBoxOne = 32,
        WindowsDesktop = 64,
        Linux = 128,
        MacOS = 256
    }
    public enum ImageAlignement
    {
        Left,
        Center,
        Right
    }
    public enum IngredientUnit
    {
        Spoon,
        Cup,
        Bowl,
        Piece
    }
    public enum MessageType
    {
        Info,
        Warning,
        Error
    }
    /// <summary>
    /// Same names and values as Compatibility, but a separate type, so converting between the two
    /// needs a cast.
    /// </summary>
    public enum PlatformCompatibility
    {
        iOS = 1,
        Android = 2,
        WindowsPhone = 4,
        PS4 = 8,
        Wii = 16,
        XBoxOne = 32,
        WindowsDesktop = 64,
        Linux = 128,
        MacOS = 256
    }
    public static class Settings
    {
        public enum RenderPosition
        {
            Above,
            Below
        }
        /// <summary>
        /// These are const, so their values are compiled into callers, and changing one needs those
        /// callers rebuilt.
        /// </summary>
        public const int indentation = 1;
        public const bool foldable = false;
        public const RenderPosition commentRenderPosition = RenderPosition.Below;
        public const RenderPosition messageRenderPosition = RenderPosition.Below;
        public const bool inlineUnfolded = false;
    }
}
namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode
    {
        None,
        Replace,
        Merge,
        AddNewTerms
    }
    public enum eTermType
    {
        Text,
        Font,
        Texture,
        AudioClip,
        GameObject,
        Sprite,
        Material,
        Object
    }
}
namespace I2.Loc.SimpleJSON
{
    /// <summary>
    /// Numbering starts at 1, so the default value of zero matches no tag.
    /// </summary>
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        IntValue = 4,
        DoubleValue = 5,
        BoolValue = 6,
        FloatValue = 7
    }
}
