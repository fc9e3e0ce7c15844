/*
 * Plain data holder pairing a condition index with a color and an item type.
 */
namespace Alsanor.Hex4
{
	public class ColorTypeAndConditionIndex
	{
		public ColorTypeAndConditionIndex()
		{}

		public int ConditionIndex {get;set;}
		public ColorId Colorid {get;set;}
		public ItemTypeId Typeid {get;set;}
	}
}
