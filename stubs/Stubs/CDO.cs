// Stand-in for CDO (Collaboration Data Objects for Windows 2000, the COM mail library). The message can be built but
// not sent: Send fails as CDO does with no mail server configured.
using System.Runtime.InteropServices;

namespace CDO
{
    public class Message
    {
        public bool MimeFormatted { get; set; }
        public string Subject { get; set; }
        public string Sender { get; set; }
        public string To { get; set; }

        public void CreateMHTMLBody(string URL, CdoMHTMLFlags Flags, string UserName, string Password)
        {
        }

        public void Send()
        {
            throw new COMException("The \"SendUsing\" configuration value is invalid.", unchecked((int)0x80040220));
        }
    }

    public enum CdoMHTMLFlags
    {
        cdoSuppressNone = 0
    }
}
