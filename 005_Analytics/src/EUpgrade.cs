/// <summary>
/// Represent upgrade type for round Gali
/// </summary>
public enum EUpgrade { ATTACK, DEFENSE, SPIRIT_ANIMAL, ENUM_COUNT }
