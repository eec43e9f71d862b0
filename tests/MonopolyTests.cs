/*
 * Drives the board-game companion end to end: menu deck loading, the first-run and seating
 * screens, the who-goes-first draw, the game screen's deck and turn order, speed rounds and the
 * auction screen. StartGame hooks SceneManager.sceneLoaded, so each load of the game or bidding
 * scene runs the matching builder, which recreates its objects and rebinds the test's fields to
 * the newest scene. Decks come from small XML strings in the shipped card format. The app
 * singleton's private state is read and set by field name to place a test at a chosen point. Taps
 * go through TestHost and the EventSystem handler interfaces, and EngineHost advances time for
 * animations, timers and scene loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Jalvanor.Thylacine.Commons.Managers;
using JalvaNor.Platypus.Localisation;
using JalvaNor.Platypus.Navigation;
using JalvaNor.Raccoon.Apps.Instructions;
using JalvaNor.Raccoon.Apps.Monopoly;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary> The Monopoly companion: scenes built as they hold their objects, taps and drags through the EventSystem interfaces. </summary>
public class MonopolyTests
{
    /// <summary>
    /// Font tag that the localised texts put before money amounts, so expected strings include it
    /// verbatim, for example the pay card reads Pay, this tag, then 100.
    /// </summary>
    const string Glyph = "<font=\"MonopolyDingbats SDF\">A</font>";
    static AppManager App { get { return AppManager.Singleton; } }

    /// <summary>
    /// Created once per test instance and shared by all builders, so sprite identity checks compare
    /// the same objects.
    /// </summary>
    TokenSprites _sprites;
    /// <summary>
    /// Reassigned by the builders on every load of their scene; after a reload these point at the
    /// new objects.
    /// </summary>
    GamePlayManager _game;
    List<PlayerPreview> _badges;
    Button _deck, _unlock;
    List<Button> _bids;
    GameObject _sold;
    PlayerPreviewUI _winner;
    TextMeshProUGUI _bidCount;
    Image _countdown;

    // ---------------------------------------------------------------- scene builders

    static GameObject Hidden(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    TokenSprites Sprites()
    {
        // Nine sprites named token0 to token8, matching the nine token buttons of the seating
        // test.
        return _sprites ?? (_sprites = ScriptableObject.CreateInstance<TokenSprites>().Set("_sprites", Enumerable.Range(0, 9).Select(i => new Sprite { name = "token" + i }).ToArray()));
    }

    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    static string Text(LocalisableTMProUGUI label) { return label.GetComponent<TextMeshProUGUI>().text; }

    /// <summary> A card element in the shipped deck format. </summary>
    static string C(string type, string key, string extra = "weight=\"0\"")
    {
        // extra replaces the default attribute list whole, so a caller that adds minPlayers or
        // time must repeat weight itself.
        return "<card type=\"" + type + "\" effect=\"PLUS\" " + extra + "><text>" + key + "</text></card>";
    }

    /// <summary> Players seated at these seats; the first one listed in seat order is the current player. </summary>
    static void Seat(params int[] seats)
    {
        // Each seat gets the token type one above its seat number and the colour of its position.
        App.Init();
        foreach (var s in seats)
            App.AddPlayer(new Player("", s, (Token.TokenType)(s + 1), PlayerSelectToken.GetPlayerColorFromPosition(s)));
    }

    /// <summary> Puts a deck of these cards in play, in this order. </summary>
    static void UseDeck(string cards)
    {
        var doc = new XmlDocument();
        doc.LoadXml("<deck><name/><desc/>" + cards + "</deck>");
        // Index -1 makes the next draw start at the first card, which is why the first pass deals
        // in file order.
        App.Set("_selectedDeck", Deck.ParseFromXmlElement(doc.DocumentElement)).Set("_currentCardIndex", -1);
    }

    static T Card<T>(string titleKey = "") where T : PlayCard
    {
        // Each card prefab has a SwipeRemove for drags and a bundler that receives the tap's
        // click.
        var card = EngineHost.CreatePrefab(typeof(T).Name, typeof(T), typeof(SwipeRemove), typeof(UIItemCardMessageBundler)).GetComponent<T>();
        card.Title = TestHost.Add<LocalisableTMProUGUI>(card, "Title").Set("_key", titleKey);
        // A black title lets the FREERENT check see whether the card turned it white.
        card.Title.GetComponent<TextMeshProUGUI>().color = Color.black;
        card.Text = TestHost.Add<LocalisableTMProUGUI>(card, "Text").Set("_key", "");
        card.Background = TestHost.Add<Image>(card);
        return card;
    }

    PlayerPreview Badge(int seat)
    {
        var g = new GameObject("Badge" + seat);
        var colored = TestHost.Add<SpriteRenderer>(g.transform);
        var token = TestHost.Add<SpriteRenderer>(g.transform);
        var bar = TestHost.Add<ScaleBeatAtRate>(g.transform);
        // The badge's index in the builders' lists is its seat.
        return g.AddComponent<PlayerPreview>().Set("_colored", colored).Set("_token", token).Set("_bar", bar).Set("_tokenSprites", Sprites());
    }

    /// <summary> monopoly_gameScreen: badges per seat, deck button, canvas, the four card prefabs, ambience. </summary>
    void BuildGame()
    {
        // Badge i sits at seat i, so _badges[2] belongs to the player at seat 2.
        _badges = Enumerable.Range(0, 3).Select(Badge).ToList();
        _deck = TestHost.Make<Button>("Deck");
        var deckTop = TestHost.Add<SpriteRenderer>(_deck, "DeckTop");
        deckTop.gameObject.AddComponent<Twitch>();
        var speed = Card<SpeedCard>();
        speed.gameObject.AddComponent<Twitch>();
        var end = Hidden("End");
        end.transform.SetParent(speed.transform);
        // The speed card's end banner starts hidden under the card, the slider shows progress, and
        // _iconEnd is the sprite the start icon takes when time runs out.
        speed.Set("_endText", end).Set("_progress", TestHost.Add<Slider>(speed)).Set("_iconStart", TestHost.Add<Image>(speed)).Set("_iconEnd", new Sprite());
        _game = TestHost.Make<GamePlayManager>().Set("_canvas", TestHost.Make<Canvas>()).Set("_deckTop", deckTop).Set("_positions", _badges)
            .Set("_spriteBidCard", new Sprite()).Set("_spriteRegularCard", new Sprite())
            .Set("_chanceCardLarge", Card<ChanceCard>()).Set("_dealCardLarge", Card<DealCard>()).Set("_speedCardLarge", speed)
            .Set("_freeParkingCardLarge", Card<FreeParkingCard>("monopoly.card.freeParking"));
        // Badge taps go through PlayerClick to the manager, one of the three ways of dismissing a
        // card.
        foreach (var b in _badges)
            b.gameObject.AddComponent<PlayerClick>()._manager = _game;
        _deck.onClick.AddListener(_game.DeckClick);
        // The ambience test expects this track as the current background clip.
        TestHost.Make<GameScreen>().Set("_bgAudioPath", "Sounds/GAME - ambient familyfun");
    }

    /// <summary> monopoly_gameBiddingScreen: badges with a bid button each, count, countdown, banners, winner badge, unlock button. </summary>
    void BuildBidding()
    {
        var badges = Enumerable.Range(0, 3).Select(Badge).ToList();
        var winner = Hidden("Winner");
        var colored = TestHost.Add<Image>(winner.transform);
        _winner = winner.AddComponent<PlayerPreviewUI>().Set("_colored", colored).Set("_token", TestHost.Add<Image>(winner.transform)).Set("_tokenSprites", Sprites());
        _bidCount = TestHost.Make<TextMeshProUGUI>();
        _countdown = TestHost.Make<Image>();
        _sold = Hidden("Sold");
        // One count label and three seat badges; the winner, new-bid and sold banners start
        // hidden.
        var manager = TestHost.Make<GameBiddingManager>().Set("_biddingText", new List<TextMeshProUGUI> { _bidCount }).Set("_positions", badges)
            .Set("_countdown", _countdown).Set("_auctionWinner", _winner).Set("_newBidText", Hidden("NewBid")).Set("_soldText", _sold).Set("_startBidding", new GameObject("StartBidding"));
        // Each badge carries a bid button that bids for that badge's seat.
        _bids = badges.Select(b => { var button = TestHost.Add<Button>(b); button.onClick.AddListener(() => manager.Bid(b)); return button; }).ToList();
        _unlock = TestHost.Make<Button>();
        _unlock.onClick.AddListener(manager.ProceedToUnlock);
        TestHost.Make<GameBiddingScreen>().Set("_audioPath", "Sounds/GAME AUCTION - ambient");
    }

    /// <summary> A new process with players at these seats (the current one first), this deck in play, on the game screen. </summary>
    void StartGame(string cards, int current, params int[] seats)
    {
        TestHost.Fresh();
        // Registered after Fresh, so the builders run on every load of either scene during this
        // test, including a reload of the game screen.
        SceneManager.sceneLoaded += (s, m) =>
        {
            if (s.name == Scenes.MONOPOLY_GAMESCREEN) BuildGame();
            if (s.name == Scenes.MONOPOLY_GAMEBIDDINGSCREEN) BuildBidding();
        };
        Seat(seats);
        // current indexes the seated players in the order given, so StartGame(null, 1, 0, 2) makes
        // seat 2 the current player.
        App.CurrentPlayer = App.Players[current];
        if (cards != null) UseDeck(cards);
        NavigationManager.Instance.LoadScene(Scenes.MONOPOLY_GAMESCREEN);
        // Two steps let the load request complete and the built objects start before the test taps
        // anything.
        EngineHost.Step();
        EngineHost.Step();
    }

    /// <summary>
    /// The card the game manager currently shows, or null once it has been dismissed.
    /// </summary>
    GameObject Shown() { return (GameObject)_game.Get("_currentCard"); }

    /// <summary> A tap on the card: press and release reach its SwipeRemove, the click its bundler. </summary>
    void TapCard()
    {
        // Press and release share one event with no movement, so SwipeRemove sees a tap and not a
        // drag.
        var e = new PointerEventData(EventSystem.current);
        Shown().GetComponent<SwipeRemove>().OnPointerDown(e);
        Shown().GetComponent<SwipeRemove>().OnPointerUp(e);
        TestHost.Tap(Shown().GetComponent<UIItemCardMessageBundler>());
    }

    /// <summary> Press, drag 200 px to the right, release. </summary>
    static void Swipe(GameObject card)
    {
        var swipe = card.GetComponent<SwipeRemove>();
        // Position and delta are both 200 px to the right; the calls follow the EventSystem's
        // order of down, begin drag, drag, up, end drag.
        var e = new PointerEventData(EventSystem.current) { position = new Vector2(200, 0), delta = new Vector2(200, 0) };
        swipe.OnPointerDown(e);
        swipe.OnBeginDrag(e);
        swipe.OnDrag(e);
        swipe.OnPointerUp(e);
        swipe.OnEndDrag(e);
    }

    // ---------------------------------------------------------------- jobs

    [Fact]
    public void Monopoly_MenuLoadsEveryShippedCardAndShufflesTheFirstDeckIntoPlay()
    {
        TestHost.Fresh();
        // Set to true first, so the test can see the menu reset it.
        GamePlayManager.CardShowing = true;
        TestHost.Make<MainSceneMonopoly>();
        EngineHost.Step();

        var decks = (List<Deck>)App.Get("_decks");
        // Sorted ordinally, so shipped[0] is the file expected to yield the first deck.
        var shipped = Directory.GetFiles(Path.Combine(Resources.root, "Decks")).OrderBy(f => f, StringComparer.Ordinal).Select(f => { var d = new XmlDocument(); d.Load(f); return d; }).ToList();
        Assert.Equal(shipped.Sum(d => d.GetElementsByTagName("deck").Count), decks.Count);
        Assert.Equal(shipped.Sum(d => d.GetElementsByTagName("card").Count), decks.Sum(d => d.Cards.Count));
        Assert.Same(decks[0], App.Get("_selectedDeck"));
        var fileOrder = shipped[0].GetElementsByTagName("text").Cast<XmlElement>().Select(e => e.InnerText).ToList();
        var deckOrder = decks[0].Cards.Select(c => c.Text).ToList();
        // The first deck is expected to be shuffled: the same card keys as its file, but not in
        // file order.
        Assert.NotEqual(fileOrder, deckOrder);
        Assert.Equal(fileOrder.OrderBy(k => k), deckOrder.OrderBy(k => k));
        // The first deck covers every CardType value, and every card's text key has a localisation
        // that differs from the key itself.
        Assert.Equal(Enum.GetValues(typeof(CardType)).Length, decks[0].Cards.Select(c => c.Type).Distinct().Count());
        Assert.All(decks.SelectMany(d => d.Cards), c => Assert.NotEqual(c.Text, LanguageManager.Instance.GetLocalisedString(c.Text)));
        // At least one speed card has a positive round time, and at least one card reverses
        // direction.
        Assert.Contains(decks[0].Cards, c => c.Type == CardType.SPEED && c.RoundTime > 0);
        Assert.Contains(decks[0].Cards, c => c.ChangeDirection);
        Assert.False(GamePlayManager.CardShowing);
    }

    [Fact]
    public void Monopoly_FirstRunScreenMarksItselfShownAndItsButtonOpensSeating()
    {
        TestHost.Fresh();
        var screen = TestHost.Make<FirstRunScreen>();
        var button = TestHost.Make<Button>();
        button.onClick.AddListener(screen.ToGameScreen);
        // The static first-run flag starts true and is cleared once the screen has started.
        Assert.True(FirstRunScreen.ShowFirstRunscreen);
        EngineHost.Step();
        Assert.False(FirstRunScreen.ShowFirstRunscreen);

        TestHost.Tap(button);

        // The tap plays the button sound, and the seating screen loads within one second.
        Assert.True(TestHost.Playing("OVERALL - button tap"));
        Assert.True(EngineHost.RunUntil(() => Scene == Scenes.MONOPOLY_PLAYERPOSITIONSCREEN, 1f));
    }

    [Fact]
    public void Monopoly_SeatsTakeFreeTokensAndGoOpensWhoGoesFirstFromTwoPlayers()
    {
        TestHost.Fresh();
        var go = Hidden("Go").AddComponent<Button>();
        // Go starts hidden and is expected to show only with at least two seated players.
        var screen = TestHost.Make<PlayerPositionScreen>().Set("_objTablet", new GameObject("Tablet")).Set("_objGo", go.gameObject);
        go.onClick.AddListener(screen.LoadDeckSelect);
        var selector = TestHost.Make<TokenSelector>();
        // Nine token buttons, each selecting its own index as the token type.
        var tokens = Enumerable.Range(0, 9).Select(i => { var b = TestHost.Add<Button>(selector); b.onClick.AddListener(() => selector.SelectToken(i)); return b; }).ToArray();
        selector.Set("_buttons", tokens);
        var table = new GameObject("Table");
        var seats = Enumerable.Range(0, 3).Select(i =>
        {
            var g = new GameObject("Seat" + i);
            g.transform.SetParent(table.transform);
            g.transform.position = new Vector3(i * 3, 0, 0);
            var colour = TestHost.Add<SpriteRenderer>(g.transform);
            return g.AddComponent<PlayerSelectToken>().Set("_playerColorImage", colour).Set("_tokenImage", TestHost.Add<SpriteRenderer>(g.transform)).Set("_tokenSprites", Sprites());
        }).ToArray();
        // pick taps a seat and then a token, the usual way to seat or reseat a player.
        Action<int, Token.TokenType> pick = (seat, token) => { TestHost.Tap(seats[seat]); TestHost.Tap(tokens[(int)token]); };
        EngineHost.Step();

        // The selector opens at the tapped seat's x; a second seat tap while it is open does not
        // retarget it.
        TestHost.Tap(seats[0]);
        Assert.True(selector.gameObject.activeSelf);
        Assert.Equal(seats[0].transform.position.x, selector.transform.position.x);
        TestHost.Tap(seats[1]);
        Assert.Same(seats[0], selector.PlayerSelectToken);
        // Choosing a token closes the selector, seats one player with the dog and colours the seat
        // by its position; one player is not enough for Go.
        TestHost.Tap(tokens[(int)Token.TokenType.Dog]);
        Assert.False(selector.gameObject.activeSelf);
        var first = Assert.Single(App.Players);
        Assert.Equal(Token.TokenType.Dog, first.Token.Type);
        Assert.Equal(PlayerSelectToken.GetPlayerColorFromPosition(0), ((SpriteRenderer)seats[0].Get("_playerColorImage")).color);
        Assert.False(go.gameObject.activeSelf);

        // A token already taken is not interactable and tapping it seats nobody; a free token
        // seats the second player and shows Go.
        TestHost.Tap(seats[2]);
        Assert.False(tokens[(int)Token.TokenType.Dog].interactable);
        TestHost.Tap(tokens[(int)Token.TokenType.Dog]);
        Assert.Single(App.Players);
        TestHost.Tap(tokens[(int)Token.TokenType.Car]);
        Assert.True(go.gameObject.activeSelf);

        // Reseating seat 0 swaps its token in place, and choosing Empty unseats a player and hides
        // Go again; players stay in seat order, so positions read 0 and 1 once seat 1 is filled.
        pick(0, Token.TokenType.Hat);
        Assert.Equal(new[] { Token.TokenType.Hat, Token.TokenType.Car }, App.Players.Select(p => p.Token.Type));
        pick(2, Token.TokenType.Empty);
        Assert.Single(App.Players);
        Assert.False(go.gameObject.activeSelf);
        pick(1, Token.TokenType.Boot);
        Assert.Equal(new[] { 0, 1 }, App.Players.Select(p => p.Position));

        TestHost.Tap(go);
        Assert.True(EngineHost.RunUntil(() => Scene == Scenes.MONOPOLY_PLAYERSTARTSELECTION, 1f));
    }

    [Fact]
    public void Monopoly_PlayerCountScreenShowsTheSeatedPlayersThenKeepsTheChosenCount()
    {
        TestHost.Fresh();
        // Three seated players give an initial count of 3.
        Seat(0, 1, 2);
        var screen = TestHost.Make<PlayerSelectScreen>();
        screen.playerCountLabel = TestHost.Make<TextMeshProUGUI>();
        EngineHost.Step();
        Assert.Equal("3", screen.playerCountLabel.text);

        // The decremented count outlives the screen: a fresh screen shows 2.
        EngineHost.SendMessage(screen.gameObject, "DecrementPlayers");
        var again = TestHost.Make<PlayerSelectScreen>();
        again.playerCountLabel = TestHost.Make<TextMeshProUGUI>();
        EngineHost.Step();
        Assert.Equal("2", again.playerCountLabel.text);
    }

    [Fact]
    public void Monopoly_WhoGoesFirstSlowsDownStopsOnOnePlayerAndOpensTheGame()
    {
        TestHost.Fresh();
        Seat(0, 1, 2);
        NavigationManager.Instance.LoadScene(Scenes.MONOPOLY_PLAYERSTARTSELECTION);
        EngineHost.Step();
        var sunbeams = Hidden("Sunbeams");
        var token = TestHost.Make<Image>();
        var colour = TestHost.Make<Image>();
        TestHost.Make<PlayerStartSelection>().Set("_imgPlayerToken", token).Set("_imgPlayerColor", colour).Set("_sunbeams", sunbeams).Set("_tokenSprites", Sprites());
        // Times at which the current player changes; the draw is judged by the gaps between them.
        var picks = new List<float>();
        Player shown = App.CurrentPlayer;

        Assert.True(EngineHost.RunUntil(() =>
        {
            if (App.CurrentPlayer != shown) { shown = App.CurrentPlayer; picks.Add(Time.time); }
            // Polled every 0.01 s, for up to 10 s, until the sunbeams show the winner.
            return sunbeams.activeSelf;
        }, 10f, 0.01f));

        // Gap i is the time between changes i and i+1; each gap must exceed the one before by over
        // 0.05 s (for example 0.1, 0.2, 0.3 s), so the draw slows down, and at least four gaps are
        // required.
        var gaps = picks.Skip(1).Select((t, i) => t - picks[i]).ToList();
        Assert.True(gaps.Count >= 4);
        Assert.All(gaps.Skip(1).Select((g, i) => g - gaps[i]), d => Assert.True(d > 0.05f));
        // The winner sound plays, and the shown token sprite and colour belong to the final
        // current player.
        Assert.True(TestHost.Playing("SETUP - who goes first winner"));
        Assert.Same(Sprites().GetSprite(shown.Token.Type), token.sprite);
        Assert.Equal(shown.Color, colour.color);
        // The game screen opens between 3.8 and 4.3 s later, with the winner still current.
        Assert.False(EngineHost.RunUntil(() => Scene == Scenes.MONOPOLY_GAMESCREEN, 3.8f));
        Assert.True(EngineHost.RunUntil(() => Scene == Scenes.MONOPOLY_GAMESCREEN, 0.5f));
        Assert.Same(shown, App.CurrentPlayer);
    }

    [Fact]
    public void Monopoly_DeckTapShowsTheNextCardTurnedTowardsTheCurrentPlayer()
    {
        // Seats 0 and 2 with seat 2 current; the drawn card should turn towards that seat.
        StartGame(null, 1, 0, 2);

        TestHost.Tap(_deck);

        var card = Shown();
        // FREERENT cards share the chance prefab; every other type has its own.
        var types = new Dictionary<CardType, Type> { { CardType.CHANCE, typeof(ChanceCard) }, { CardType.FREERENT, typeof(ChanceCard) }, { CardType.DEAL, typeof(DealCard) }, { CardType.SPEED, typeof(SpeedCard) }, { CardType.FREEPARKING, typeof(FreeParkingCard) } };
        Assert.IsType(types[App.SelectedCard.Type], card.GetComponent<PlayCard>());
        Assert.True(GamePlayManager.CardShowing);
        EngineHost.Step();
        Assert.True(TestHost.Playing("GAME - card turn"));
        // A second deck tap while a card shows is ignored.
        TestHost.Tap(_deck);
        Assert.Same(card, Shown());
        EngineHost.Run(2f);
        // After 2 s the card's z rotation should be near 270 degrees (360 minus 80 to 100), and
        // its title localised with no key left.
        Assert.InRange(360f - card.transform.localEulerAngles.z, 79.9f, 100.1f);
        Assert.DoesNotContain("monopoly.", Text(card.GetComponent<PlayCard>().Title));
    }

    [Theory]
    [InlineData("CHANCE", "monopoly.card.pay", "weight=\"0\"", typeof(ChanceCard), "Chance", "Pay " + Glyph + "100 to the bank.", null)]
    [InlineData("SPEED", "monopoly.card.speedStreets", "weight=\"0\" time=\"20\"", typeof(SpeedCard), "Speed round", "Everyone names as many streets as they can in 20 seconds.", "GAME - display speedround card")]
    [InlineData("DEAL", "monopoly.card.dealStreet", "weight=\"0\"", typeof(DealCard), "Auction", "Bid for this deal", "GAME - display auction card")]
    [InlineData("FREERENT", "monopoly.card.freeRent", "weight=\"0\" font2=\"\"", typeof(ChanceCard), "Free rent on your next visit", "", null)]
    [InlineData("FREEPARKING", "monopoly.card.freeParking", "weight=\"0\"", typeof(FreeParkingCard), "Free parking", "", "GAME - display free parking card")]
    public void Monopoly_EachCardTypeShowsOnItsPrefabWithItsTexts(string type, string key, string extra, Type prefab, string title, string text, string sound)
    {
        StartGame(C(type, key, extra), 0, 0, 1);
        // Sixteen cards since the last auction let a DEAL card be drawn; with the default count it
        // is skipped, as the draw-skip test shows.
        App.Set("_cardsSinceLastAuction", 16);

        TestHost.Tap(_deck);
        EngineHost.Run(0.25f);

        var card = Shown().GetComponent<PlayCard>();
        Assert.IsType(prefab, card);
        Assert.Equal(title, Text(card.Title));
        Assert.Equal(text, Text(card.Text));
        // Only the free-rent card turns its title white; every card prefab starts with a black
        // title.
        Assert.Equal(type == "FREERENT", card.Title.GetComponent<TextMeshProUGUI>().color.Equals(Color.white));
        if (sound != null) Assert.True(TestHost.Playing(sound));
    }

    [Theory]
    [InlineData("CHANCE", "weight=\"1\"", "x")]
    [InlineData("CHANCE", "weight=\"0\" minPlayers=\"3\"", "p")]
    [InlineData("DEAL", "weight=\"0\"", "p")]
    public void Monopoly_DrawSkipsCardsTheRoundPlayersOrAuctionSpacingDoNotAllowYet(string type, string extra, string second)
    {
        TestHost.Fresh();
        Seat(0, 1);
        // x is listed first and p second; the first draw skips x and gives p. On the second draw,
        // weight 1 lets x through, while too few players or unmet auction spacing keep it out.
        UseDeck(C(type, "x", extra) + C("CHANCE", "p"));

        Assert.Equal("p", App.GetNextCard().Text);
        Assert.Equal(second, App.GetNextCard().Text);
    }

    [Fact]
    public void Monopoly_ACardThePlayersDoNotAllowIsNeverDealtHoweverLongTheGame()
    {
        TestHost.Fresh();
        Seat(0, 1);
        UseDeck(C("CHANCE", "x", "weight=\"0\" minPlayers=\"3\"") + C("CHANCE", "p"));

        // Over 50 draws, reshuffles included, the card needing three players never comes up with
        // two seated.
        Assert.All(Enumerable.Range(0, 50).Select(i => App.GetNextCard().Text), t => Assert.Equal("p", t));
    }

    [Fact]
    public void Monopoly_EachPassDealsEveryCardOnceThenTheDeckIsReshuffled()
    {
        TestHost.Fresh();
        Seat(0, 1);
        // Six weight-0 chance cards keyed a to f.
        UseDeck(string.Concat("abcdef".Select(k => C("CHANCE", k.ToString()))));

        var first = string.Concat(Enumerable.Range(0, 6).Select(i => App.GetNextCard().Text));
        // The first pass deals in file order; the second contains each key once in a new order, so
        // the deck was reshuffled.
        var second = string.Concat(Enumerable.Range(0, 6).Select(i => App.GetNextCard().Text));

        Assert.Equal("abcdef", first);
        Assert.Equal("abcdef", string.Concat(second.OrderBy(k => k)));
        Assert.NotEqual(first, second);
    }

    [Fact]
    public void Monopoly_ChangeDirectionCardReversesTheTurnOrder()
    {
        TestHost.Fresh();
        Seat(0, 1, 2);
        // After the reversing card, the turn passes from the first player to seat 2 instead of
        // seat 1; the reversal holds for the next card, so seat 2 passes to seat 1.
        UseDeck(C("CHANCE", "r", "weight=\"0\" changedirection=\"true\"") + C("CHANCE", "p"));

        App.GetNextCard();
        App.NextPlayerStarts();
        Assert.Equal(2, App.CurrentPlayer.Position);
        App.GetNextCard();
        App.NextPlayerStarts();
        Assert.Equal(1, App.CurrentPlayer.Position);
    }

    [Theory]
    [InlineData("swipe")]
    [InlineData("card")]
    [InlineData("badge")]
    public void Monopoly_DismissingTheCardFliesItOffAndPassesTheTurn(string how)
    {
        // Seats 0 and 2 with seat 0 current; whichever way the card is dismissed, the turn goes to
        // seat 2.
        StartGame(C("CHANCE", "monopoly.card.collect"), 0, 0, 2);
        TestHost.Tap(_deck);
        EngineHost.Step();
        var card = Shown();

        if (how == "swipe") Swipe(card);
        else if (how == "card") TapCard();
        else TestHost.Tap(_badges[0].GetComponent<PlayerClick>());

        // Dismissing plays the swipe sound; the card stays for its fly-off, still shown at 0.5 s
        // and destroyed by 0.7 s (false under Unity's bool check).
        Assert.True(TestHost.Playing("GAME - swipe"));
        EngineHost.Run(0.5f);
        Assert.Same(card, Shown());
        EngineHost.Run(0.2f);
        Assert.Null(Shown());
        Assert.False(card);
        Assert.False(GamePlayManager.CardShowing);
        // The new current player's badge is enabled and the previous one's disabled.
        Assert.Equal(2, App.CurrentPlayer.Position);
        Assert.True(_badges[0].Disabled);
        Assert.False(_badges[2].Disabled);
    }

    [Fact]
    public void Monopoly_SpeedRoundRunsItsSecondsBeforeTheCardCanGoAndAReshownCardResumes()
    {
        StartGame(C("SPEED", "monopoly.card.speedDice", "weight=\"0\" time=\"3\""), 0, 0, 1);
        TestHost.Tap(_deck);
        EngineHost.Run(1f);
        Assert.True(TestHost.Playing("GAME SPEEDROUND - countdown"));
        // A tap during the countdown does not dismiss the card.
        TapCard();
        EngineHost.Run(0.7f);
        Assert.NotNull(Shown());

        // Reloading rebuilds the game scene through the sceneLoaded hook and shows the card again,
        // and its countdown should resume: about 1.7 s has passed, so 1.2 s more is still short of
        // 3 s and a further 0.6 s is past it.
        SceneManager.LoadScene(Scenes.MONOPOLY_GAMESCREEN);
        EngineHost.Step();
        EngineHost.Step();
        var card = Shown().GetComponent<SpeedCard>();
        var end = (GameObject)card.Get("_endText");
        EngineHost.Run(1.2f);
        Assert.True(TestHost.Playing("GAME SPEEDROUND - countdown"));
        Assert.False(end.activeSelf);
        // The card text puts the round time, 3, into its localised sentence.
        Assert.Equal("Roll a double within 3 seconds and collect " + Glyph + "50.", Text(card.Text));

        EngineHost.Run(0.6f);
        // When time runs out the end banner replaces the text, the start icon takes the end sprite
        // and the stop sound replaces the countdown; only then does a tap dismiss the card and
        // pass the turn to seat 1.
        Assert.True(end.activeSelf);
        Assert.False(card.Text.gameObject.activeSelf);
        Assert.Same(card.Get("_iconEnd"), card._iconStart.sprite);
        Assert.True(TestHost.Playing("GAME SPEEDROUND - stop"));
        Assert.False(TestHost.Playing("GAME SPEEDROUND - countdown"));
        TapCard();
        EngineHost.Run(0.7f);
        Assert.Null(Shown());
        Assert.Equal(1, App.CurrentPlayer.Position);
    }

    /// <summary> Game screen with a DEAL card drawn and tapped away: on the bidding screen. </summary>
    void ToAuction(params int[] seats)
    {
        // A DEAL card with the auction spacing met; the swipe is expected not to dismiss it (it is
        // still shown after 1 s), and the tap then opens the bidding screen.
        StartGame(C("DEAL", "monopoly.card.dealStreet"), 0, seats);
        App.Set("_cardsSinceLastAuction", 16);
        TestHost.Tap(_deck);
        EngineHost.Step();
        Swipe(Shown());
        EngineHost.Run(1f);
        Assert.NotNull(Shown());
        TapCard();
        Assert.True(EngineHost.RunUntil(() => Scene == Scenes.MONOPOLY_GAMEBIDDINGSCREEN, 1f));
        EngineHost.Step();
    }

    [Fact]
    public void Monopoly_AuctionSellsToTheLastBidderWhoGetsTheDealCardAndTheTurn()
    {
        ToAuction(0, 2);

        // Repeated bids from the same seat count once, so two taps from seat 2 give 1; alternating
        // bidders then raise it to 3.
        TestHost.Tap(_bids[2]);
        TestHost.Tap(_bids[2]);
        Assert.Equal("1", _bidCount.text);
        EngineHost.Run(2f);
        TestHost.Tap(_bids[0]);
        EngineHost.Run(2f);
        TestHost.Tap(_bids[2]);
        Assert.Equal("3", _bidCount.text);
        // The timer sound should start about 3 s after the last bid (not at 2.9 s, but by 3.1 s),
        // and the sold banner and deal sound should follow within a further 3.1 s.
        EngineHost.Run(2.9f);
        Assert.False(TestHost.Playing("GAME AUCTION - timer"));
        EngineHost.Run(0.2f);
        Assert.True(TestHost.Playing("GAME AUCTION - timer"));
        Assert.True(EngineHost.RunUntil(() => _sold.activeSelf, 3.1f));
        Assert.True(TestHost.Playing("GAME AUCTION  - DEAL"));
        // The first unlock tap shows the winner badge in seat 2's colour and stays on the bidding
        // screen; the second returns to the game screen.
        TestHost.Tap(_unlock);
        EngineHost.Run(1.6f);
        Assert.Equal(Scenes.MONOPOLY_GAMEBIDDINGSCREEN, Scene);
        Assert.True(_winner.gameObject.activeSelf);
        Assert.Equal(PlayerSelectToken.GetPlayerColorFromPosition(2), ((Image)_winner.Get("_colored")).color);

        TestHost.Tap(_unlock);
        Assert.True(EngineHost.RunUntil(() => Scene == Scenes.MONOPOLY_GAMESCREEN, 1f));
        EngineHost.Step();
        // Back in the game, the winning seat 2 holds the turn with its badge enabled, and sees a
        // chance card with the auction texts on the bid-card background.
        Assert.Equal(2, App.CurrentPlayer.Position);
        var card = Shown().GetComponent<PlayCard>();
        Assert.IsType<ChanceCard>(card);
        Assert.Equal("Chance", Text(card.Title));
        Assert.Equal("The cheapest street nobody owns goes to the highest bidder.", Text(card.Text));
        Assert.Same(_game.Get("_spriteBidCard"), card.Background.sprite);
        Assert.False(_badges[2].Disabled);
        Assert.True(_badges[0].Disabled);

        // Dismissing that card passes the turn back to seat 0.
        TapCard();
        EngineHost.Run(0.7f);
        Assert.Equal(0, App.CurrentPlayer.Position);
        Assert.False(_badges[0].Disabled);
        Assert.True(_badges[2].Disabled);
    }

    [Fact]
    public void Monopoly_AuctionWithoutBidsPassesTheTurn()
    {
        ToAuction(0, 1);

        // With no bids the auction runs out, and within 6.1 s the game screen returns with the
        // turn passed to seat 1 and no card shown.
        Assert.True(EngineHost.RunUntil(() => Scene == Scenes.MONOPOLY_GAMESCREEN, 6.1f));
        EngineHost.Step();

        Assert.Equal(1, App.CurrentPlayer.Position);
        Assert.Null(Shown());
        Assert.False(_badges[1].Disabled);
    }

    [Fact]
    public void Monopoly_GameScreenPlaysItsTrackTwitchesTheIdleDeckAndFreeParkingPlaysItsSound()
    {
        StartGame(C("FREEPARKING", "monopoly.card.freeParking"), 0, 0, 1);
        Assert.Equal("GAME - ambient familyfun", AudioManager.Instance.CurrentBackgroundClip);
        // While idle, the deck top plays its twitch sound within 5.1 s; once a free-parking card
        // shows, its own sound plays within 0.3 s and no twitch sound plays for the next 8 s.
        Assert.True(EngineHost.RunUntil(() => TestHost.Playing("GAME - card twitch"), 5.1f));
        EngineHost.Run(1.5f);

        TestHost.Tap(_deck);
        Assert.True(EngineHost.RunUntil(() => TestHost.Playing("GAME - display free parking card"), 0.3f));
        Assert.False(EngineHost.RunUntil(() => TestHost.Playing("GAME - card twitch"), 8f));
    }
}
