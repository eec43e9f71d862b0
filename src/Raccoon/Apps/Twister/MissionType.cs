/*
 * Lists the two mission kinds: action and impression.
 */
namespace JalvaNor.Raccoon.Apps.Twister
{
    public enum MissionType
    {
        Action,
        Impression
    }
}
