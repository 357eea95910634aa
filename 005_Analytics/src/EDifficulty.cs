/// <summary>
/// Represent difficulty level for the game.
/// </summary>
public enum EDifficulty { EASY, MEDIUM, HARD, DIFFICULTY_COUNT }
