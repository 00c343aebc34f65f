/*
 * Returns the application's short name as a string; String is System.String.
 */
using System;

namespace Monetization.Services
{
    public interface IApplicationShortNameProvider
    {
        String GetApplicationShortName();
    }
}
