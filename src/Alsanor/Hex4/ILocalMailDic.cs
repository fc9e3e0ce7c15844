/*
 * Config table of local mail entries that looks up one LocalMailData by its string id.
 */
namespace Alsanor.Hex4
{
	public interface ILocalMailDic : IUpdateable
	{
		LocalMailData GetMailByID(string mid);
	}
}
