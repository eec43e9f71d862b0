/// <summary>
/// The games of the hub and the hub itself. The names build the scene names: ToUpper() gives the
/// Scenes field prefix (e.g. "GAMEOFLIFE") and ToStringForLoadScene the scene prefix ("gameOfLife").
/// </summary>
public enum PelriroGames
{
    Monopoly,
    GameOfLife,
    Twister,
    GuessWho,
    Pictionary,
    Scrabble,
    Uno,
    Phase10,
    Pelriro
}
