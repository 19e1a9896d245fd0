/*
 * Empty base for the data passed to a screen's OnInit when it opens.
 */
namespace Garvotor.UI
{
	public class UIBaseParameters
	{
	}
}
