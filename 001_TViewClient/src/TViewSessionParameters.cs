/*
 * Holds the logged-on user's ID and session ID in one shared instance, created on first use.
 * Requests read SessionId from it, and it stays 0 until a logon sets it.
 */
using System;

namespace TViewClient
{
    public  class TViewSessionParameters
    {
        private static TViewSessionParameters _instance;
        public static TViewSessionParameters Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TViewSessionParameters();
                }
                return _instance;
            }
        }

        public String UserId { get; set; }

        public Int64  SessionId { get; set; }

        private TViewSessionParameters()
        {
           
        }
    }
}
