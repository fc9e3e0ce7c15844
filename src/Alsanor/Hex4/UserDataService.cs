/*
 * Key-value store for user data under the "userData" bucket and file at format version 4, with
 * migrations 2 to 4 passed in order to the base service through a new array on each access.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
    public class UserDataService : KeyValueStoreService, IUserDataService
    {
        public const int FORMAT_VERSION = 4;
        protected override string bucketName
        {
            get{ return "userData"; }
        }

        protected override string fileName
        {
            get{ return "userData"; }
        }

        protected override int formatVersion
        {
            get { return FORMAT_VERSION; }
        }

        protected override IMigration[] migrations
        {
            get { return new IMigration[] { new Migration2(), new Migration3(), new Migration4() }; }
        }
    }
}
