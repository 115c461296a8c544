/*
 * Holds one bucket listing entry: its key, last-modified time and size.
 */
using System;

namespace CAS3Api
{
    public class BucketEntry
    {
        public string Key;
        public DateTime LastModified;
        public int Size;
    }
}
