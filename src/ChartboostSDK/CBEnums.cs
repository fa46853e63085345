/*
 * Enums for the Chartboost SDK: status bar handling, how a reported level is interpreted, and
 * reasons a click failed. CBLevelType numbering starts at 1, so a zero-initialized value matches
 * no member.
 */
namespace ChartboostSDK
{
    public enum CBStatusBarBehavior
    {
        Ignore = 0,
        RespectButtons = 1,
        Respect = 2,
    }

    public enum CBLevelType
    {
        HIGHEST_LEVEL_REACHED = 1,
        CURRENT_AREA = 2,
        CHARACTER_LEVEL = 3,
        OTHER_SEQUENTIAL = 4,
        OTHER_NONSEQUENTIAL = 5
    }

    public enum CBClickError
    {
        UriInvalid,
        UriUnrecognized,
        AgeGateFailure,
        Internal
    }
}
