/*
 * Component storing an item's ItemTypeId; the property just reads and writes a private field, and
 * the constructor sets no default.
 */
using Entitas;
using Alsanor.Utils.Math;
using UnityEngine;
using Alsanor.Hex4;

namespace Alsanor.Hex4
{
    public class ItemType : Hex4Component
    {
        ItemTypeId _id;

        public ItemType()
        {

        }

        public ItemTypeId id
        {
            get
            {
                return _id;

            }
            set
            {
                _id = value;
            }
        }
    }
}
