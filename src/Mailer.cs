using System.Net.Mail;
using UnityEngine;

/// <summary>
/// Sends the player's feedback by mail from the feedback popup, through the SMTP server set in the
/// scene, with the player id and the game version in the subject.
/// </summary>
public class Mailer : MonoBehaviour
{
    public string SmtpHost;
    public int SmtpPort = 25;

    /// <summary>
    /// The feedback address, which the mail is sent from and to.
    /// </summary>
    public string Address;

    public void Send(string text)
    {
        using (SmtpClient client = new SmtpClient(SmtpHost, SmtpPort))
        {
            client.Send(Address, Address, "Feedback " + Singleton<LoginHandler>.Instance.PlayFabID + " " + Application.version, text);
        }
    }
}
