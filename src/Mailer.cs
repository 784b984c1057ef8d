using UnityEngine;

/// <summary>
/// Sends the player's feedback by mail from the feedback popup.
/// </summary>
public class Mailer : MonoBehaviour
{
}
