// Stand-in for the input plug-in of namespace InControl: the game imports the namespace
// (ToaButton) and uses none of its members, so it holds only this marker type.
namespace InControl
{
	internal static class InControlNamespace
	{
	}
}
