/*
 * Class attribute giving the file name a class is saved as.
 */
using System;

namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SaveAsAttribute : Attribute
    {
        public SaveAsAttribute(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; set; }
    }
}
