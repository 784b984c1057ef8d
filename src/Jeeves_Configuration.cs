/*
 * Defines the message config asset and its message record, which pairs text with a target and an
 * entry state.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class JeevesConfig : ScriptableObject
{
    public List<JeevesMsg> messages;
}

[Serializable]
public class JeevesMsg {
    public string message;
    public int target;
    public JeevesFTUEState entryState;
    /// <summary>
    /// True only for a positive target.
    /// </summary>
    public bool hasProgress { get { return target > 0; } }
}
