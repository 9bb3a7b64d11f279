// Stand-in for the DotRas library (Windows RAS dialling), which is not served here.
// Only the members that Updater.Designer.cs and Updater.cs use; none of them dials.
using System.ComponentModel;
using System.Net;

namespace DotRas
{
    public class RasDialer : Component
    {
        public RasDialer(IContainer container)
        {
            container.Add(this);
        }

        public bool AllowUseStoredCredentials { get; set; }
        public NetworkCredential Credentials { get; set; }
        public RasEapOptions EapOptions { get; set; }
        public int HangUpPollingInterval { get; set; }
        public RasDialOptions Options { get; set; }
    }

    public class RasPhoneBook : Component
    {
        public RasPhoneBook(IContainer container)
        {
            container.Add(this);
        }
    }

    public class RasEapOptions
    {
        public RasEapOptions(bool option1, bool option2, bool option3)
        {
        }
    }

    public class RasDialOptions
    {
        public RasDialOptions(bool option1, bool option2, bool option3, bool option4, bool option5,
            bool option6, bool option7, bool option8, bool option9, bool option10)
        {
        }
    }

    public sealed class RasHandle
    {
    }
}
