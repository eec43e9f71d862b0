/*
 * Declares a parameterless callback and whether a picture comes from camera or album.
 */
namespace JalvaNor.Raccoon.Apps.GuessWho
{
    #region Delegates and Enums

    public delegate void Callback();

	public enum PictureType
	{
		Camera,
		Album
	}

    #endregion
}
