/*
 * Event data that carries one key string, fixed at construction and read-only.
 */
using System;

namespace Monetization.Packs
{
    public class KeyChangedEventArgs : EventArgs
    {
        public KeyChangedEventArgs(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
