/*
 * Declares the analytics interface for a manager module: named events with optional parameters,
 * screens, errors given as text or an Exception, user properties and a user id.
 */
using System;
using UnityEngine;

namespace Belravio
{
    public interface AnalyticsModule : ManagerModule, CallbackObject
    {
        void    LogEvent( string name );
        void    LogEvent( string name, params AnalyticsParameter[] parameters );
        void    LogScreen( string screen );
        void    LogError( string name, string error );
        void    LogError( string name, Exception exception );
        void    SetUserProperty( string name, string property );
        void    SetUserId( string userId );
    }
}
