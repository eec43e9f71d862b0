/*
 * Holds the shared game state as one lazily created object: the loaded decks, the seated players,
 * card drawing and turn order. Init loads every deck from XML text assets under Resources "Decks/"
 * and selects the first deck, which shuffles it and resets the round. GetNextCard advances a
 * wrapping index into that deck and may push cards back when their weight, player minimum or deal
 * spacing rules them out. It reshuffles once the last index is used and can reverse the turn
 * direction. Players is kept sorted by Position, and the current turn is stored as an index into
 * that sorted list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using JalvaNor.Platypus.Navigation;
using JalvaNor.Platypus.Util;
using UnityEngine;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
    public class AppManager
    {
        #region Fields

        /// <summary>
        /// Created on first access to Singleton and then shared by every screen.
        /// </summary>
        static AppManager _singleton;

        /// <summary>
        /// Starts at -1 so the first increment in GetNextCard gives index 0; the SelectedDeck
        /// setter sets it back to -1.
        /// </summary>
        Int32 _currentCardIndex = -1;
        List<Deck> _decks;
        Deck _selectedDeck;
        /// <summary>
        /// Total draws; every Players.Count draws advance _currentRound by one.
        /// </summary>
        Int32 _numCardsPlayed;
        /// <summary>
        /// Draws since a DEAL card was last taken from the real deck; DEAL cards are held back
        /// until it reaches the spacing limit.
        /// </summary>
        Int32 _cardsSinceLastAuction = 0;
        Boolean _initialized = false;
        Boolean _inGame = false;
        Boolean _selectedCardIsFlipped = false;
        /// <summary>
        /// A card can be drawn only when its Weight is at most this value.
        /// </summary>
        Int32 _currentRound = 0;
        /// <summary>
        /// Index into the sorted Players list, not a player's Position.
        /// </summary>
        Int32 _currentPlayer = 0;
        Boolean _playDirectionFlipped = false;
        /// <summary>
        /// Counts deferrals across the recursive calls of one draw; GetNextCard resets it before
        /// each draw.
        /// </summary>
        Int32 _preventEndlessLoop;
        Player _lastBidPlayer;
        Int32? _numPlayers;
        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Constructor
        /// </summary>
        AppManager()
        {
            this._decks = null;
            _currentRound = 0;
            _currentPlayer = 0;
            _cardsSinceLastAuction = 0;
        }

        #endregion

        #region Properties

        public static AppManager Singleton
        {
            // The instance is created on the first read and the same one is returned afterwards.
            get { return _singleton ?? (_singleton = new AppManager()); }
        }

        public List<Player> Players
        {
            get;
            private set;
        } = new List<Player>();

        #endregion

        #region Methods

        /// <summary>
        /// Runs only once because of the _initialized flag. It needs at least one parsed deck,
        /// since indexing _decks[0] on an empty list throws. It also replaces Players with a new
        /// empty list.
        /// </summary>
        public void Init()
        {
            if (!_initialized)
            {
                this.LoadDecks();
                this.SelectedDeck = this._decks[0];
                Players = new List<Player>();
                _initialized = true;
            }
        }

        /// <summary>
        /// Does nothing once _decks is set, so the extra call from MainSceneMonopoly after Init has
        /// no effect. Each asset in the folder is read as TextAsset text, and every &lt;deck&gt;
        /// element in it adds one deck.
        /// </summary>
        public void LoadDecks()
        {
            if (this._decks == null)
            {
                this._decks = new List<Deck>();

                var textAssets = Resources.LoadAll("Decks/");
                for (var i = 0; i < textAssets.Length; i++)
                {
                    var xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml((textAssets[i] as TextAsset).text);
                    var deckNodes = xmlDocument.GetElementsByTagName("deck");
                    for (var j = 0; j < deckNodes.Count; j++)
                    {
                        this._decks.Add(Deck.ParseFromXmlElement((XmlElement) deckNodes[j]));
                    }
                }
            }
        }

        /// <summary>
        /// With changeSource true, cards rotate inside the deck's own list, so deferrals reorder
        /// the real deck. With false, a copy is used and a drawn DEAL card does not reset the deal
        /// spacing. A deferred card is moved to the end of the list, and the card behind it slides
        /// into the same index for the next test.
        /// </summary>
        Card InternalGetNextCard(Int32 index, Boolean changeSource)
        {
            Card card;

            List<Card> collection;

            if (changeSource)
            {
                collection = this._selectedDeck.Cards;
            }
            else
            {
                var cardCollection = new Card[this._selectedDeck.Cards.Count];
                this._selectedDeck.Cards.CopyTo(cardCollection);
                collection = new List<Card>(cardCollection);
            }
            
            
            card = collection[index];

            var count = 0;

            // Example: 3 players give 12 draws between deals; 5 players give 20, clamped to 16.
            int minCardsBetweenDeals = Mathf.Clamp((Players.Count * 4), 0, 16); //dont spawn too close in time

            while (card.Weight > _currentRound || card.MinPlayers > Players.Count || (card.Type == CardType.DEAL && _cardsSinceLastAuction < minCardsBetweenDeals))
            {
                collection.RemoveAt(index);
                collection.Add(card);
                card = collection[index];

                count++;

                _preventEndlessLoop++;

                // The cap is twice the list size and counts across reshuffles. When it is hit, the
                // current card is returned even if it fails the rules.
                if(_preventEndlessLoop > collection.Count*2) //prevent endless loop, trying x runs through all cards...
                {
                    _preventEndlessLoop = 0;
                    break;
                }
                else if (count >= collection.Count - index)
                {
                    collection.Shuffle();
                    return InternalGetNextCard(0, changeSource);
                }
            }

            // Incremented on every draw, including copy-based draws; only a DEAL drawn from the
            // real deck sets it back to 0.
            _cardsSinceLastAuction++;

            if (card.Type == CardType.DEAL)
            {
                if (changeSource)
                {
                    _cardsSinceLastAuction = 0;
                }
            }
            
            return card;
        }

        /// <summary>
        /// Advances and wraps the index, updates the round, and then draws. The deck is reshuffled
        /// after its last index and the direction is flipped if the card asks for it.
        /// </summary>
        public Card GetNextCard()
        {
            _preventEndlessLoop = 0;
            _currentCardIndex++;

            if (_currentCardIndex >= this._selectedDeck.Cards.Count)
            {
                _currentCardIndex = 0;
            }

            
            _numCardsPlayed++;
            // Needs at least one player, because an integer modulo by zero throws. Example: with 3
            // players, draws 3, 6 and 9 raise the round to 1, 2 and 3.
            if (_numCardsPlayed % Players.Count == 0)
            {
                _currentRound++;
            
            }
            SelectedCard = InternalGetNextCard(_currentCardIndex, true);
            

            // The index wraps to 0 on the next call, so the new order is used from the start.
            if (_currentCardIndex == this._selectedDeck.Cards.Count - 1)
            {
                this._selectedDeck.Cards.Shuffle();
            }

            if (SelectedCard.ChangeDirection)
            {
                this.FlipPlayDirection();
            }

            return SelectedCard;
        }
        

        /// <summary>
        /// Selecting a deck restarts play on it: index back to -1, cards shuffled, round 0.
        /// </summary>
        Deck SelectedDeck
        {
            set
            {
                this._selectedDeck = value;
                this._currentCardIndex = -1;
                this._selectedDeck.Cards.Shuffle();
                _currentRound = 0;
            }
        }

        public Card SelectedCard { get; private set; }

        public int? NumPlayers
        {
            // The count chosen on the player count screen, else the list count, so callers
            // always get a value.
            get { return _numPlayers ?? Players.Count; }
            set { _numPlayers = value; }
        }

        /// <summary>
        /// Clear empties the old list for anyone still holding it, and then a fresh list replaces
        /// it.
        /// </summary>
        public void ResetPlayers()
        {
            Players.Clear();
            Players = new List<Player>();
        }

        /// <summary>
        /// Setting a bidder also moves the turn to that player. A player not in the list gives
        /// index -1, and reading CurrentPlayer then throws.
        /// </summary>
        public Player LastBidPlayer
        {
            get { return _lastBidPlayer; }
            set
            {
                if (value != null)
                    _currentPlayer = Players.IndexOf(value);
                _lastBidPlayer = value; }
        }

        public Player CurrentPlayer
        {
            get { return Players[_currentPlayer]; }
            // Stores the index the player has right now; later sorting does not update it.
            set { _currentPlayer = Players.IndexOf(value); }
        }

        /// <summary>
        /// Each add or remove re-sorts into a new list object, so earlier references to Players do
        /// not see the change.
        /// </summary>
        public void AddPlayer(Player p)
        {
            Players.Add(p);
            SortPlayers();
        }
        
        public void RemovePlayer(Player p)
        {
            Players.Remove(p);
            SortPlayers();
        }

        private void SortPlayers()
        {
            Players = Players.OrderBy(p => p.Position).ToList();
        }

        /// <summary>
        /// Steps one seat in the current direction with wraparound. Example: with 3 players, index
        /// 2 goes to 0 going forward and index 0 goes to 2 when flipped.
        /// </summary>
        private int GetNextPlayer(int target)
        {
            if (_playDirectionFlipped)
            {
                target--;
                if (target < 0) target = Players.Count - 1;
            }
            else
            {
                target++;
                if (target == Players.Count) target = 0;
            }

            return target;
        }

        public void NextPlayerStarts()
        {
            _currentPlayer = GetNextPlayer(_currentPlayer);
        }

        private void FlipPlayDirection()
        {
            _playDirectionFlipped = !_playDirectionFlipped;
        }

        /// <summary>
        /// Position 1 gives an angle from -10 to 10 degrees; position 2 gives 80 to 100 degrees.
        /// </summary>
        public static float GetRandomCardAngle(Player player)
        {
            return 90f * (player.Position - 1) + UnityEngine.Random.Range(-10f, 10f);
        }

        #endregion
    }
}
