namespace PLServices.Data {
    /// <summary>
    /// Marks the data a data module keeps for the player.
    /// </summary>
    public interface IUserData {
    }
}
