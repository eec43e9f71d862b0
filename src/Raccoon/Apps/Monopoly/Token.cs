/*
 * Wraps the token kind a seat shows. Empty marks a seat with no player and is the default; Blank
 * is the plain sprite that PlayerSelectToken tints with the seat color.
 */
namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class Token
    {
        public enum TokenType
        {
            Empty,
            Thimble,
            Ship,
            Hat,
            Dog,
            Car,
            Boot,
            Barrow,
            Blank
        }

        public Token()
        {
            Type = TokenType.Empty;
        }

        public Token(TokenType token)
        {
            Type = token;
        }

        public TokenType Type { get; private set; }
    }
}
