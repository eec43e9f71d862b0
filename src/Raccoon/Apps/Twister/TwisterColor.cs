/*
 * Lists the four colors, with contiguous explicit values from 0 to 3.
 */
namespace JalvaNor.Raccoon.Apps.Twister
{
    public enum TwisterColor
	{
        Red = 0,
        Blue = 1,
        Green = 2,
        Yellow = 3
	}
}
