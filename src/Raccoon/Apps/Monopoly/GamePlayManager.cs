/*
 * Runs the main game screen. Tapping the deck draws the next card from AppManager.Singleton and
 * shows it as a large prefab on the canvas, built and filled by its type. _currentCard blocks
 * further draws until the card's PlayCard raises OnCardRemoved, which destroys the card and moves
 * the highlight to the next player. The static CardShowing flag and LastBidPlayer let Start
 * rebuild a card that was showing when the scene was left, without the flip, or bring back the
 * deal card after an auction.
 */
using JalvaNor.Platypus.Localisation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JalvaNor.Raccoon.Apps.Monopoly
{
	public class GamePlayManager : MonoBehaviour
	{
		private const string LocaleCardAuctionTitle = "monopoly.cardAuctionTitle";
		private const string LocaleCardAuctionSubtitle = "monopoly.cardAuctionSubtitle";
		private const string LocaleCardChanceTitle = "monopoly.cardChanceTitle";
		private const string LocaleCardSpeedTitle = "monopoly.cardSpeedTitle";

		[SerializeField] private Canvas _canvas;

		[SerializeField] private SpriteRenderer _deckTop;

		[SerializeField] private Sprite _spriteBidCard;
		[SerializeField] private Sprite _spriteRegularCard;

		[SerializeField] private System.Collections.Generic.List<PlayerPreview> _positions;

		[Header( "Cards" )]
		[SerializeField] private ChanceCard _chanceCardLarge;
		[SerializeField] private DealCard _dealCardLarge;
		[SerializeField] private SpeedCard _speedCardLarge;
		[SerializeField] private FreeParkingCard _freeParkingCardLarge;
		private GameObject _currentCard;
		[SerializeField]
		private Vector3 _initialPos;
		private Twitch _deckTopTwitch;
		private int    _currentPlayer = -1;

		public static bool CardShowing;

		private bool _skipTurnAnimation;

		/// <summary>
		/// Setting this highlights only that slot by disabling every other preview; setting the
		/// same value again does nothing.
		/// </summary>
		private int CurrentPlayer
		{
			get => _currentPlayer;

			set
			{
				if (_currentPlayer == value)
					return;

				_currentPlayer = value;

				for (int i = 0; i < _positions.Count; i++)
					_positions[i].Disabled = i != value;
			}
		}

		private readonly Vector3 _cardScale = Vector3.one * 1f;

		// ============================================ //
		#region METHODS

		private void Start( )
		{
			//setup players
			AppManager.Singleton.Init();
			for (int i = 0; i < AppManager.Singleton.Players.Count; i++)
				_positions[AppManager.Singleton.Players[i].Position].Player = AppManager.Singleton.Players[i];

			//init position
			for (int i = 0; i < _positions.Count; i++)
			{
				//Disable
				if (_positions[i].Player == null)
					_positions[i].gameObject.SetActive( false );
				_positions[i].SetColor();
				_positions[i].SetToken();
				_positions[i].Disabled = true;
			}

			// The highlight goes to the last bidder if there is one, otherwise to the current
			// player.
			UpdateCurrentPlayer();

			_deckTopTwitch = _deckTop.GetComponent<Twitch>();

			// Returning from an auction shows the selected card again with animation; returning
			// while a card was shown rebuilds it without the flip.
			if (AppManager.Singleton.LastBidPlayer != null)
			{
				_deckTop.sprite = _spriteBidCard;
				UpdateObscurablesDelayed( AppManager.Singleton.SelectedCard );
			}
			else if (CardShowing)
			{
				//No animation
				_skipTurnAnimation = true;
				UpdateObscurablesDelayed( AppManager.Singleton.SelectedCard );
			}

		}

		private void Update( )
		{
			// While a card is out, the deck's twitch is reset every frame, so the deck twitches
			// only when no card is out.
			if (_currentCard != null)
			{
				_deckTopTwitch.Reset();
			}
		}

		public void DeckClick( )
		{
			if (_currentCard != null)
				return;

			iTween.PunchScale( _deckTop.transform.parent.gameObject, Vector3.one * 0.025f, 1f );

			Card c = AppManager.Singleton.GetNextCard();

			UpdateObscurablesDelayed( c );
		}

		public void CardClick( )
		{
			if (_currentCard != null)
			{
				PlayCard playCard = _currentCard.GetComponent<PlayCard>();

				if (playCard)
					playCard.Click();
			}
		}

		/// <summary>
		/// Clears the last bid, so a drawn DEAL becomes the auction card. With no card out,
		/// DeckClick sets _currentCard and CardClick then clicks that new card as well.
		/// </summary>
		public void PlayerClick( )
		{
			//reset bid (if had bid)
			AppManager.Singleton.LastBidPlayer = null;

			//also click on the deck
			DeckClick();

			//also click on the card
			CardClick();
		}

		#endregion
		// ============================================ //


		// ============================================ //
		#region EVENT HANDLERS

		private void OnCardRemoved( )
		{
			Destroy( _currentCard );
			_currentCard = null;
			CardShowing  = false;
			AppManager.Singleton.LastBidPlayer = null;
		}

		public void UpdateObscurablesDelayed( Card c )
		{
			if (_currentCard != null)
				return;

			_currentCard = InstantiateCard( c );

			if (_currentCard == null)
				return;

			PlayCard playCard = _currentCard.GetComponent<PlayCard>();
			// Attached in this order, so the card is cleared and the last bid reset before
			// UpdateCurrentPlayer moves the highlight to the current player.
			playCard.OnCardRemoved += OnCardRemoved;
			playCard.OnCardRemoved += UpdateCurrentPlayer;

			switch (c.Type)
			{
				case CardType.CHANCE:
					playCard.UpdateTextAndTitle(LocaleCardChanceTitle, c.Text);

					break;

				case CardType.DEAL:

					// A DEAL with no last bidder becomes the auction card; after an auction the
					// winner sees the card's text on a regular card with the bid background.
					if (AppManager.Singleton.LastBidPlayer == null)
					{
						_deckTop.sprite = _spriteBidCard;
						playCard.UpdateTextAndTitle(LocaleCardAuctionTitle, LocaleCardAuctionSubtitle);
					}
					else
					{
						_deckTop.sprite = _spriteRegularCard;
						playCard.UpdateTextAndTitle(LocaleCardChanceTitle, c.Text);

						playCard.Background.sprite = _spriteBidCard;
					}

					break;

				case CardType.SPEED:

					float roundTime = c.RoundTime;

					string localisedString = LanguageManager.Instance.GetLocalisedString(c.Text);
					// "%@" in the localised text is replaced by the round's whole seconds, so a
					// RoundTime of 30.7 shows 30.
					string speed = localisedString.Contains("%@")
						? localisedString.Replace("%@", ((int)roundTime).ToString())
						: localisedString;
					playCard.UpdateTextAndTitle(LocaleCardSpeedTitle, speed);
					
					SpeedCard speedCard = (SpeedCard)playCard;
					speedCard.RoundTime = roundTime;
					// When rebuilding a card that was already showing, the speed timer resumes
					// from the time already spent instead of starting again.
					if (CardShowing)
						speedCard.SetTimeToLastTimePast();
					
					break;

				case CardType.FREERENT:

					playCard.UpdateTextAndTitle(c.Text, "");
					
					//cards with the secondary font get a white title
					if (c.SecondaryFont)
						playCard.Title.GetComponent<TextMeshProUGUI>().color = Color.white;
						
					break;
			}

			// Set only after the type setup, so the speed case above still sees the value from
			// before this card.
			CardShowing = true;
		}

		private void UpdateCurrentPlayer()
		{
			CurrentPlayer = AppManager.Singleton.LastBidPlayer != null
			? AppManager.Singleton.LastBidPlayer.Position
			: AppManager.Singleton.CurrentPlayer.Position;
		}

		private GameObject InstantiateCard( Card c )
		{
			GameObject prefab = GetCardInstance( c );
			GameObject go     = Instantiate( prefab );

			if (go == null)
				return null;

			Player p = AppManager.Singleton.LastBidPlayer ?? AppManager.Singleton.CurrentPlayer;

			float angle = AppManager.GetRandomCardAngle( p );

			go.transform.SetParent( _canvas.transform );
			go.transform.localScale    = _cardScale;
			go.transform.localPosition = _initialPos;
			go.transform.localRotation = Quaternion.identity;
			go.transform.Rotate( Vector3.back, angle );

			UIItemCardMessageBundler bundler = go.GetComponent<UIItemCardMessageBundler>();
			if (bundler)
				bundler._game = this;

			// Skipping the animation covers just one card, because the flag is cleared right
			// after.
			if (!_skipTurnAnimation)
			{
				iTween.RotateFrom( go, new Vector3( 0f, 180f, 90f ), 1.5f );
				iTween.ScaleFrom( go, new Vector3( 0.78f, 0.78f, 0.78f ), 1.0f );

				StartCoroutine( UpdateObscurablesDelayed() );
			}

			_skipTurnAnimation = false;

			return go;
		}

		private System.Collections.IEnumerator UpdateObscurablesDelayed()
		{
			yield return new WaitForSeconds( 0.2f );
				_currentCard.GetComponent<PlayCard>().OnVisible();
		}

		private GameObject GetCardInstance( Card c )
		{
			GameObject prefab = null;

			switch (c.Type)
			{
				case CardType.FREEPARKING:
					prefab = _freeParkingCardLarge.gameObject;
					break;

				case CardType.CHANCE:
				case CardType.FREERENT:
					prefab = _chanceCardLarge.gameObject;
					break;

				case CardType.DEAL:
					if (AppManager.Singleton.LastBidPlayer == null)
						prefab = _dealCardLarge.gameObject;
					else
						prefab = _chanceCardLarge.gameObject;
					break;

				case CardType.SPEED:
					prefab = _speedCardLarge.gameObject;
					break;
			}

			return prefab;
		}

		#endregion
		// ============================================ //
	}
}
