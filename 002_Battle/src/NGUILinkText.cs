/*
 * Attaches a link text string to a GameObject as a serialized component field.
 */
using UnityEngine;

public class NGUILinkText : MonoBehaviour
{
    public string linkText;
}
