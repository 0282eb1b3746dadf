/// <summary>
/// The game starts in defence; planning builds a wave and running plays it.
/// </summary>
public enum GameState
{
    Defense,
    Planning,
    Running
}
