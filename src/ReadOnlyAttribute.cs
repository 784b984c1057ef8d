/*
 * A field attribute that adds no members of its own to PropertyAttribute.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute { }
