/*
 * Lists pool inflation types; INCREMENT is the only one.
 */
namespace Garvotor.Utils.Assets
{
	public enum PoolInflationType
	{
		INCREMENT
	}
}
