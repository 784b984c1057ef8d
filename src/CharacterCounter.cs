/*
 * At start, logs every distinct character in the assigned text asset, joined into one string;
 * characters are keyed by their UTF-16 code value, so repeats are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterCounter : MonoBehaviour
{
    [SerializeField]
    TextAsset txtFile;

    void Start()
    {
        Dictionary<int, char> uniqueChars = new Dictionary<int, char>();
        char[] allChars = txtFile.text.ToCharArray();
        int charInt = -1;
    
        foreach (char c in allChars)
        {
            charInt = c;
            if (!uniqueChars.ContainsKey(charInt))
            {
                uniqueChars.Add(charInt, c);
            }
        }

        string uniques = string.Empty;
        foreach(char c in uniqueChars.Values)
        {
            uniques += c;
        }
        Debug.Log(uniques);
    }
}
