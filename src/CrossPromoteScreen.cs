/// <summary>
/// Two screen names; without explicit values they take 0 and 1 in declaration order.
/// </summary>
public enum CrossPromoteScreen
{
    LoadingScreen,
    ExitGameScreen
}
