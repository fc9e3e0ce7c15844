using Alsanor.Utils.Math;
using UnityEngine;
using Alsanor.Hex4;
using Alsanor.Utils;

namespace Alsanor.Hex4
{
    /// <summary>
    /// ItemColor类，
    /// ColorId： red  blue green yellow purple orange等常见颜色
    /// 常规时候是gem，但是也有其他例如石头什么的（ICoverItem的时候.）
    /// 详情看board里面扩展方法CreateGem的详情
    /// </summary>
   public class ItemColor : Hex4Component
	{
		/// <summary>
		/// Starts as ColorId.None, meaning the item has no colour yet.
		/// </summary>
		ColorId _id = ColorId.None;

		public ColorId id {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}
	}
}
