/*
 * Forwards a button press to the LoginHandler singleton's InGameAuthenticate call.
 */
using TMPro;
using UnityEngine;

public class SocialConnect : MonoBehaviour {

    public TextMeshProUGUI TitleText;
	
	private void Awake () {
		
	}

    public void LinkToSocial()
    {
        Singleton<LoginHandler>.Instance.InGameAuthenticate();
    }
}
