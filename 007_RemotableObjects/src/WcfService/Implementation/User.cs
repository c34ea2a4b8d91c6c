/*
 * A serializable user record whose public name and age fields back the read-only Name and Age
 * properties of IUser.
 */
using System;
using RemotableObjects.WcfService.Interface;

namespace RemotableObjects.WcfService.Implementation
{
    [Serializable]
    public class User : IUser
    {
        public string name;
        public double age;

        #region IUser Members

        public string Name
        {
            get { return name; }
        }

        public double Age
        {
            get { return age; }
        }

        #endregion
    }
}
