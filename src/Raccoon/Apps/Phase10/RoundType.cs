/*
 * Lists the three round kinds: normal, wild or random.
 */
namespace JalvaNor.Raccoon.Apps.Phase10
{
    public enum RoundType
    {
        Normal, 
        Wild, 
        Random
    }
}
