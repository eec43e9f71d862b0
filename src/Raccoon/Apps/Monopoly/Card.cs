/*
 * Describes one card and builds it from a deck XML element. ParseFromXml reads type and effect
 * case-insensitively by upper-casing them before Enum.Parse, and requires the weight attribute and
 * a text child. The time and minPlayers attributes default to 0 when absent. Any parse error is
 * logged, and null is returned instead of a card. Apart from ChangeDirection, which the parser
 * sets after construction, the fields are only set in the constructor.
 */
using System;
using System.Xml;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class Card
    {
        #region Fields

        public const Int32 CHAR_LIMIT = 105;

        CardType type;
        CardEffect effect;
        String text;
        /// <summary>
        /// AppManager holds the card back until the current round reaches this value.
        /// </summary>
        Int32 weight;
        /// <summary>
        /// AppManager holds the card back while fewer players are seated than this.
        /// </summary>
        Int32 minPlayers;
        float time;
        Boolean secondaryFont;
        private bool changeDirection;

        #endregion

        #region Constructors/Destructors

        public Card(CardType type,
            CardEffect effect,
            String text,
            Int32 weight,
            Int32 minPlayers,
            float time,
            Boolean secondaryFont)
        {
            this.type = type;
            this.effect = effect;
            this.text = text;
            this.weight = weight;
            this.minPlayers = minPlayers;
            this.time = time;
            this.secondaryFont = secondaryFont;
        }

        #endregion

        #region Functions

        public static Card ParseFromXml(XmlElement element)
        {
            try
            {
                var type = (CardType)Enum.Parse(typeof(CardType), element.GetAttribute("type").ToUpper());
                var effect = (CardEffect)Enum.Parse(typeof(CardEffect), element.GetAttribute("effect").ToUpper());
                var text = element.GetElementsByTagName("text")[0].InnerText;
                var weight = Int32.Parse(element.GetAttribute("weight"));
                int minPlayers = 0;
                // Read as an integer even though it is stored in the float time field.
                int time = 0;
                if(element.HasAttribute("time")) time = Int32.Parse(element.GetAttribute("time"));
                if (element.HasAttribute("minPlayers"))
                    minPlayers = Int32.Parse(element.GetAttribute("minPlayers"));
                // The mere presence of font2 turns on the secondary font; its value is ignored.
                var card = new Card(type, effect, text, weight, minPlayers, time, element.HasAttribute("font2"));

                if (element.HasAttribute("changedirection"))
                    card.ChangeDirection = bool.Parse(element.GetAttribute("changedirection"));
                
                return card;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return null;
            }
        }

        #endregion

        #region Properties

        public CardEffect Effect
        {
            get { return this.effect; }
        }

        public String Text
        {
            get { return this.text; }
        }

        public Boolean SecondaryFont
        {
            get { return this.secondaryFont; }
        }

        public CardType Type
        {
            get { return this.type; }
        }

        public Int32 Weight
        {
            get { return this.weight; }
        }

        public Int32 MinPlayers
        {
            get { return this.minPlayers; }
        }
        /// <summary>
        /// Comes from the time attribute, and is 0 when that attribute is absent.
        /// </summary>
        public float RoundTime => this.time;

        public bool ChangeDirection
        {
            get
            {
                return changeDirection;
            }
            protected set
            {
                changeDirection = value;
            }
        }

        #endregion
    }
}
