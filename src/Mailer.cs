using System.Net.Mail;
using UnityEngine;

/// <summary>
/// Sends the player's feedback by mail from the feedback popup, with the player id and the game
/// version in the subject. The mail is dropped in the pickup folder of the mail server, set in the scene.
/// </summary>
public class Mailer : MonoBehaviour
{
    public string PickupDirectory;

    /// <summary>
    /// The feedback address, which the mail is sent from and to.
    /// </summary>
    public string Address;

    public void Send(string text)
    {
        using (SmtpClient client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = PickupDirectory })
        {
            client.Send(Address, Address, "Feedback " + Singleton<LoginHandler>.Instance.PlayFabID + " " + Application.version, text);
        }
    }
}
