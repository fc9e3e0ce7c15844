/*
 * Lists screen kinds by UI technology, with None as the zero value.
 */
namespace Alsanor.Hex4
{
	// DEPRECATED
	public enum UIScreenTypeId
	{
		None,
		GameObject,
		NGUI,
		UGUI
	}
}
