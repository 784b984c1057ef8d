using System.Collections;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Reveals localized text one character at a time in a TextMesh Pro box.
/// </summary>
public class TypewriterText : MonoBehaviour
{

	#region Public Fields
	[SerializeField]TextMeshProUGUI txtBox;
	[SerializeField]float _letterDelay = 0.1f;
	[SerializeField]float _pauseDelay = 0.05f;
	[SerializeField]float _breakDelay = 0.1f;
	[SerializeField]char newLineCharacter = '\\';
	[SerializeField]char pauseCharacter = ',';

	#endregion


	#region Properties

	/// <summary>
	/// The delay between each character that appears in the dialogue box.
	/// </summary>
	public float letterDelay
	{
		get { return _letterDelay; }
	}

	#endregion

	public void ClearText()
	{
		// Stops any typing already in progress so two loops do not write to the same box.
		StopAllCoroutines();
		txtBox.text = string.Empty;
	}

	/// <summary>
	/// Cause the dialogue box to type out the text it contains.
	/// </summary>
	public void DoType(string str)
	{
		ClearText();
		
		//Start the typing coroutine, but only if this game object is active in the hierarchy.
		if (gameObject.activeInHierarchy)
		{
			// The key is localized before typing; StartCoroutine needs an active game object.
			StartCoroutine(typeLoop(Language.Get(str)));
		}
		else
		{
			Debug.LogError("Could not perform typewriting as the container is inactive.");
		}
	}


	#region Coroutines

	/// <summary>
	/// A coroutine that causes the dialogue box to animate through its text, character by character.
	/// </summary>
	private IEnumerator typeLoop(string str)
	{
		WaitForSeconds wait_break = new WaitForSeconds(_breakDelay);
		WaitForSeconds wait_letter = new WaitForSeconds(_letterDelay);
		WaitForSeconds wait_pause = new WaitForSeconds(_pauseDelay);

		StringBuilder strBuilder = new StringBuilder(string.Empty);

		foreach (char letter in str)
		{
			// The newline marker itself is not shown; it becomes a line break followed by the
			// break delay.
			if (letter == newLineCharacter)
			{
				strBuilder.AppendLine();
				txtBox.text = strBuilder.ToString();
				yield return wait_break;
			}
			else if (letter == pauseCharacter)
			{
				// The pause character stays visible but waits for the pause delay instead of the
				// letter delay.
				strBuilder.Append(letter);
				txtBox.text = strBuilder.ToString();
				yield return wait_pause;
			}
			else
			{
				strBuilder.Append(letter);
				// The whole text is rebuilt on every character, costing time that grows with the
				// string's length.
				txtBox.text = strBuilder.ToString();
				yield return wait_letter;
			}
		}
	}



	#endregion

}
