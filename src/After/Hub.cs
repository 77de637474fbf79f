/*
 * Declares plain data holders nested in Hub: one ties a connection ID to a user name and app ID,
 * the other carries a message's addressing, header and body.
 */
using System;
using System.Windows;
using Wpf = System.Windows.Controls;

namespace After
{
    class Hub
    {
        public class userHub
        {
            public String connectionID { get; set; }
            public String username { get; set; }
            public String AppID { get; set; }
        }
        public class Message
        {
            public String MsgTo { get; set; }
            public String MsgFrom { get; set; }
            public String MsgHeader { get; set; }
            public String MsgBody { get; set; }

            public String psnoka { get; set; }
            public string nmpst { get; set; }

        }
    }
}
