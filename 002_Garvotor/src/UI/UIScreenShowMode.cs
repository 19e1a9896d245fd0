/*
 * Lists two ways a screen opens: replacing all screens or stacked on top.
 */
namespace Garvotor.UI
{
	public enum UIScreenShowMode
	{
		REPLACE,
		STACK
	}
}
