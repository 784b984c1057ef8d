// Stand-in for System.Net.Mail's SmtpClient (the game's own project leaves out the framework's System.Net.Mail,
// see src/Game.csproj): no mail leaves the machine. Each mail sent is appended to "mail.txt" under
// Application.persistentDataPath, the mailbox the host and the tests read.
using System.IO;

namespace System.Net.Mail
{
    public class SmtpClient : IDisposable
    {
        public string Host;
        public int Port;

        public SmtpClient(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public void Send(string from, string recipients, string subject, string body)
        {
            string path = Path.Combine(UnityEngine.Application.persistentDataPath, "mail.txt");
            File.AppendAllText(path, "From: " + from + "\nTo: " + recipients + "\nSubject: " + subject + "\n\n" + body + "\n\n");
        }

        public void Dispose()
        {
        }
    }
}
