/*
 * Holds four strings as a plain data holder, each exposed through a get/set property over a
 * private field with no checks, so any value, null included, passes through unchanged.
 */
using System;

namespace ScanEngine.Core
{
    public class cRegMonArgs
    {
        /// <summary>
        /// Each field stays null until its property is set.
        /// </summary>
        string registryKey;
        string oldRegValue;
        string newRegValue;
        string action;

        public string RegistryKey
        {
            get
            {
                return registryKey;
            }
            set
            {
                registryKey = value;
            }
        }

        public string OldRegValue
        {
            get
            {
                return oldRegValue;
            }
            set
            {
                oldRegValue = value;
            }
        }

        public string NewRegValue
        {
            get
            {
                return newRegValue;
            }
            set
            {
                newRegValue = value;
            }
        }

        /// <summary>
        /// Action is free text, with no fixed set of allowed values.
        /// </summary>
        public string Action
        {
            get
            {
                return action;
            }
            set
            {
                action = value;
            }
        }
    }
}
