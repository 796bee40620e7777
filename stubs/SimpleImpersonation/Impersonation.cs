// Stand-in for the network logon helper (SimpleImpersonation): no logon takes place, the code keeps
// running as the current user; the logon asked for is in force (Current) until it is disposed.
using System;

namespace SimpleImpersonation
{
    /// <summary>Windows logon types (values of LogonUser).</summary>
    public enum LogonType
    {
        NewCredentials = 9,
    }

    public sealed class Impersonation : IDisposable
    {
        /// <summary>The logon in force, null when none.</summary>
        public static Impersonation Current { get; private set; }

        public readonly string Domain;
        public readonly string Username;
        public readonly LogonType LogonType;
        private readonly Impersonation m_Previous;

        private Impersonation(string domain, string username, LogonType logonType)
        {
            Domain = domain;
            Username = username;
            LogonType = logonType;
            m_Previous = Current;
        }

        public static Impersonation LogonUser(string domain, string username, string password, LogonType logonType)
        {
            return Current = new Impersonation(domain, username, logonType);
        }

        /// <summary>Ends the logon; the one before it is in force again.</summary>
        public void Dispose()
        {
            if (Current == this)
            {
                Current = m_Previous;
            }
        }
    }
}
