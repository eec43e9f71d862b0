/*
 * Builds a Deck (an id, name and description plus an ordered list of cards) from an XML element.
 * ParseFromXmlElement reads the header values, constructs the deck, then passes each card element
 * to Card.ParseFromXml and appends the non-null results through AddCard.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class Deck
    {
        private string id;
        private string name;
        private string desc;
        private List<Card> cards;

        /// <summary>
        /// Returns the deck's own list rather than a copy, so changes made by callers alter the
        /// deck.
        /// </summary>
        public List<Card> Cards
        {
            get
            {
                return cards;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Desc
        {
            get
            {
                return desc;
            }
        }

        public Deck(string id, string name, string desc)
        {
            this.id = id;
            this.name = name;
            this.desc = desc;
            cards = new List<Card>();
        }

        public void AddCard(Card card)
        {
            cards.Add(card);
        }

        public static Deck ParseFromXmlElement(XmlElement element)
        {
            // parse general info
            string id = element.GetAttribute("id");
            // GetElementsByTagName searches all descendants, so the first name element anywhere
            // inside is taken; with none, the cast yields null and InnerText throws.
            string name = ((XmlElement)element.GetElementsByTagName("name")[0]).InnerText;
            string desc = ((XmlElement)element.GetElementsByTagName("desc")[0]).InnerText;
            
            // background
            string background = "Backgrounds/backgroundGame.png";
            if(element.GetElementsByTagName("background").Count > 0){
                background = ((XmlElement)element.GetElementsByTagName("background")[0]).InnerText;
            }
            
            Deck deck = new Deck(id,name,desc);
            
            // Cards keep document order; elements Card.ParseFromXml rejects with null are skipped,
            // so a deck may come back empty.
            XmlNodeList cardElements = element.GetElementsByTagName("card");
            for(int i = 0; i < cardElements.Count; ++i)
            {
                XmlElement cardElement = (XmlElement)cardElements[i];
                Card card = Card.ParseFromXml(cardElement);

                if (card != null)
                {
                    deck.AddCard(card);
                }
            }
            
            return deck;
        }
    }
}
