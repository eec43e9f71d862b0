using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    /// <summary>
    /// Shared asset holding one sprite per token type, in the order of Token.TokenType.
    /// </summary>
    public class TokenSprites : ScriptableObject
    {
        [SerializeField]
        private Sprite[] _sprites;

        public Sprite GetSprite(Token.TokenType type)
        {
            return _sprites[(int)type];
        }
    }
}
