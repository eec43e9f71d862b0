/*
 * Declares a parameterless callback, five card types, and seven card effects, some of which
 * combine two base effects, such as HINDERPLUS.
 */
namespace JalvaNor.Raccoon.Apps.Monopoly
{
    #region Delegates

    public delegate void SimpleCallback();

    #endregion

    #region Enums

    public enum CardType
    {
        CHANCE, 
        DEAL,
        SPEED,
        FREERENT,
        FREEPARKING
    }

    public enum CardEffect
    {
        PLUS, 
        HINDER, 
        FUN, 
        HINDERPLUS, 
        HINDERFUN,
        FUNPLUS,
        NEUTRALGOOD
    }

    #endregion
}
