/*
 * Defines an activatable pack and a factory that creates pack instances.
 */
using System;

namespace Monetization.Packs
{
    public interface IPack
    {
        void Activate(string key);
        bool IsInstalled { get; }
        ILicense GetLicense();

        /// <summary>
        /// The handler receives an IPack, so one handler subscribed to several packs can tell them
        /// apart.
        /// </summary>
        event Action<IPack> Activated;
    }

    public interface IPackFactory
    {
        IPack CreateInstance();
    }
}
