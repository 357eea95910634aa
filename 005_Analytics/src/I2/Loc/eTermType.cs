/*
 * Kinds of value a localization term can hold: text, font, and Unity object types.
 */
namespace I2.Loc
{
	public enum eTermType
	{
		Text,
		Font,
		Texture,
		AudioClip,
		GameObject,
		Sprite,
		Object,
	}
}
