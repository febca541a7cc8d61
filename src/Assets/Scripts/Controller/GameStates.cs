public enum GameStates
{
    Home,
    WaitingStart,
    GameStart,
    GamePause,
    WaitingForRevive,
    GameWin
}
