/*
 * Defines six player colors and a peg type that may be None.
 */
namespace JalvaNor.Raccoon.Apps.GameOfLife
{
    #region Enums

	public enum PlayerColor
	{
		Blue, 
		Green, 
		Orange, 
		Pink, 
		Red, 
		Yellow 
	}

	public enum PegType
	{
		None, 
		Male, 
		Female
	}

	#endregion
}
