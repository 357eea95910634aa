/// <summary>
/// Holds four string constants naming UI button variants: default, yes, no and return.
/// </summary>
public class ButtonTags
{
	public const string UI_BTN_Default = "UI_Button_Default";
	public const string UI_BTN_YES = "UI_Button_Yes";
	public const string UI_BTN_NO = "UI_Button_No";
	public const string UI_BTN_RETURN = "UI_Button_Return";
}
