/// <summary>
/// Comic-strip pages; EComicStripMap gives each its atlas and image. One comic for each of the three
/// comic ambiences (Comic1_Ambience to Comic3_Ambience).
/// </summary>
public enum EComicStrip
{
	Comic1_Page1,
	Comic1_Page2,
	Comic1_Page3,
	Comic2_Page1,
	Comic2_Page2,
	Comic2_Page3,
	Comic3_Page1,
	Comic3_Page2,
	Comic3_Page3
}
