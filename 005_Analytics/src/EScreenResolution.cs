/// <summary>
/// Two resolution choices, where HD is 0 and SD is 1.
/// </summary>
public enum EScreenResolution { HD, SD };
