/// <summary>
/// Enumertion that helps to know which side the character is standing
/// </summary>
public enum FightSide { Left, Right }
