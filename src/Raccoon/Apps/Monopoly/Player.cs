/*
 * Data for one seated player. Position is the seat index that sets sort order, seat color and card
 * angle. The first constructor wraps a bare TokenType in a new Token.
 */
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class Player
    {
        public Player(string name, int position, Token.TokenType token, Color color)
        {
            Name = name;
            Position = position;
            Token = new Token(token);
            Color = color;
        }

        public Player(string name, int position, Token token, Color color)
        {
            Name = name;
            Position = position;
            Token = token;
            Color = color;
        }

        public string Name { get; set; }

        public int Position { get; private set; }

        public Token Token { get; set; }
        
        public Color Color { get; private set;}
    }
}
