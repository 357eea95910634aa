/// <summary>
/// Represent status of an upgrade button for round Gali
/// </summary>
public enum EUpgradeButtonStatus { LOCKED, AVAILABLE, BOUGHT, RESET }
