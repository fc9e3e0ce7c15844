/*
 * Plain data holder for one page of ranked player entries, with paging totals and a status code.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public class RankData
	{
		public int totals {get;set;}
		
		public int pages{get;set;}
		
		public int pageSize{get;set;}
		
		public int page {get;set;}
		
		public FriendData[] content {get;set;}
		
		public int status{get;set;}
	}
}
