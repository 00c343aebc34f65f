/*
 * Registry of packs. Add a pack, fetch one by its generic type parameter, or list all of them.
 */
using System.Collections.Generic;
using Monetization.Packs;

namespace Monetization.Services
{
    public interface IPackRegistry
    {
        void AddPack<T>(T pack) where T : IPack;
        IPack GetPack<T>() where T : IPack;
        IEnumerable<IPack> GetAll();
    }
}
