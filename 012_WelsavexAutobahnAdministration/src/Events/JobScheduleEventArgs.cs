/*
 * Event argument type that adds no data or behaviour to EventArgs.
 */
using System;

namespace Welsavex.Autobahn.Administration.Events
{
    public class JobScheduleEventArgs : System.EventArgs
    {
        public JobScheduleEventArgs()
        {
       
        }
    }
}
