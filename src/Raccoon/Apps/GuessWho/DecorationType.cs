/*
 * Enumerates the face decorations, each pinned to an explicit number from 1 to 28, pairing a color
 * or style with a feature such as hair, beard, glasses or hat.
 */
namespace JalvaNor.Raccoon.Apps.GuessWho
{
    using UnityEngine;

    #region Enums

    public enum DecorationType
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 matches no named decoration.
        /// </summary>
        BLACK_BEARD = 1,
        BLACK_GLASSES = 2,
        BLACK_HAIR = 3,
        BLOND_HAIR = 4,
        BLOND_MOUSTACHE = 5,
        BLUE_GLASSES = 6,
        BLUE_HAT = 7,
        BROWN_BEARD = 8,
        BROWN_BIKER_MOUSTACHE = 9,
        BROWN_TIN_MOUSTACHE = 10,
        EARRING = 11,
        GREEN_HAT = 12,
        GREY_BEARD = 13,
        ORANGE_BEARD = 14,
        ORANGE_CAP = 15,
        ORANGE_GLASSES = 16,
        RED_GLASSES = 17,
        RED_HAT = 18,
        WHITE_TIN_MOUSTACHE = 19,
        YELLOW_CAP = 20, 
        CURLY_BLOND_HAIR = 21,
        DARK_BROWN_BEARD = 22,
        GREY_GLASSES = 23,
        LONG_BLOND_HAIR = 24,
        WHITE_PONY_TAIL = 25,
        WHITE_BIG_MOUSTACHE = 26,
        BROWN_GLASSES = 27,
        BLACK_PONYTAIL = 28,
    }

    #endregion
}
